/*
 * Draws a two-layer sigil from the owner's sprite sheet at a point passed in through Reposition.
 * It fades in while repositions keep coming and fades out when they stop, and it marks itself dead
 * once its owner is missing or dead.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class Player_ClawedGirl_SaveSigil : Entity
    {
        private Player_ClawedGirl owner;

        public Player_ClawedGirl_SaveSigil()
        {
            // Updates even when it would otherwise be skipped, and takes part in no collisions, so
            // it moves only to the positions it is given.
            alwaysUpdate = true;
            ignoreAllCollisions = true;
            collidesWithEntities = false;
            collidesWithTiles = false;
        }

        public override int GetDrawOrder()
        {
            return -4975;
        }

        public void SetOwner(Player_ClawedGirl owner)
        {
            this.owner = owner;
        }

        public override void Initialize()
        {
            owner = null;
            // Parked at -9999, so the first Reposition counts as a jump of more than 64.
            center = new Vector2(-9999);

            alpha = 0;
            GlowAlpha_AngleDeg = 0;
            
            base.Initialize();
        }

        private float glowAlpha_angleDeg;
        public float GlowAlpha_AngleDeg
        {
            get { return glowAlpha_angleDeg; }
            // Wraps by a single 360 step, so the value stays in 0..360 only when each change is
            // smaller than a full turn.
            set
            {
                glowAlpha_angleDeg = value;

                if (glowAlpha_angleDeg < 0)
                {
                    glowAlpha_angleDeg += 360;
                }

                if (glowAlpha_angleDeg > 360)
                {
                    glowAlpha_angleDeg -= 360;
                }
            }
        }
        private float GlowAlpha
        {
            // Maps the angle's sine from -1..1 onto 0..1, so an angle of 0 gives 0.5.
            get { return ((float)Math.Sin(MathHelper.ToRadians(GlowAlpha_AngleDeg)) + 1) / 2; }
        }

        private int alpha;
        private int Alpha
        {
            get { return alpha; }
            set { alpha = (int)MathHelper.Clamp(value, 0, 192); }
        }

        public void Reposition(Vector2 center)
        {
            // A jump of more than 64 units restarts the fade from zero instead of carrying the old
            // opacity to the new spot.
            if ((this.Center - center).Length() > 64)
            {
                Alpha = 0;
            }

            // If called once per Update, this +12 against Update's -2 is a net gain of 10,
            // reaching the 192 cap in about 20 frames.
            Alpha += 12;
            GlowAlpha_AngleDeg += 8;
            this.center = center;
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            if (owner == null || !owner.Alive)
            {
                alive = false;
                return;
            }

            Alpha -= 2;
            // Writes the field directly, skipping the wrap, and stops at 0, so the glow settles at
            // half of Alpha once repositions stop.
            glowAlpha_angleDeg -= 4;
            if (glowAlpha_angleDeg < 0)
            {
                glowAlpha_angleDeg = 0;
            }

            base.Update(elapsedTimeMilliseconds);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            if (owner == null || !owner.Alive)
            {
                return;
            }

            spriteBatch.Draw(owner.SpriteSheet, Center, new Rectangle(396, 264, 86, 88),
                new Color(255, 255, 255, Alpha), 0, new Vector2(43, 44), 4, SpriteEffects.None, 0);

            spriteBatch.Draw(owner.SpriteSheet, Center, new Rectangle(352, 594, 86, 88),
                new Color(255, 255, 255, (int)(Alpha * GlowAlpha)), 0, new Vector2(43, 44), 4, SpriteEffects.None, 0);

            base.Draw(spriteBatch);
        }
    }
}
