/*
 * A nuke that drops onto a B_Coop_PII: it keeps to the target's X and moves down 80 units per
 * frame, scaled by TimeSpeed. Once its Center.Y passes target.MinY - 128 it breaks the target's
 * shield, pushes it down at speed 20, makes a large explosion and a strong camera shake, then is
 * moved to -9999 and removed. It also removes itself when the target is null or dead, and it
 * trails fire from its top edge.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class WE_Coop_SemiCore_Nuke : WorldEntity
    {
        #region Private Fields
            private Texture2D spriteSheet;
            
            private B_Coop_PII target;
            private Vector2 shakeVector = Vector2.Zero;
            private Vector2 desiredShakeVector = Vector2.Zero;
            
            private float nuke_animTimer;
            private int nuke_animFrameY;
        #endregion

        #region Constructor
        public WE_Coop_SemiCore_Nuke()
        {
            Width = 200;
            Height = 320;
            weight = 0f;
            blocksPlayer = false;
            alwaysUpdate = true;
            collidesWithEntities = false;
            collidesWithTiles = false;
            ignoreAllCollisions = true;
        }
        #endregion

        #region Overriding Methods
        protected override void loadContent()
        {
            #region spriteSheet
            spriteSheet = Game1.Instance.Content.Load<Texture2D>(@"Sprites/Bosses/2_semiCore");
            #endregion

            base.loadContent();
        }
        #endregion

        #region Public Methods

        public void SetTarget(B_Coop_PII target)
        {
            this.target = target;
        }
        public override void Update(float elapsedTimeMilliseconds)
        {
            if(target == null || !target.Alive)
            {
                alive = false;
                return;
            }

            // X is locked to the target every frame, so only the vertical position is tracked.
            center.X = target.Center.X;
            center.Y += 80.0f * MIRIZOTimeEngine.TimeSpeed;
            

            base.Update(elapsedTimeMilliseconds);

            // Only vertical position counts; X already matches the target.
            if (Center.Y > target.MinY - 128)
            {
                target.Command_BreakShield();
                target.Velocity = new Vector2(0, 20.0f);
                Boss.MakeParticle_FinalExplosion(Center, true, 256, true, 0.0f, true, false);
                Game1.Camera.Shake(200, 0.975f);
                center = new Vector2(-9999);
                alive = false;
            }
            



            #region shakeVector
            shakeVector = Vector2.Lerp(shakeVector, desiredShakeVector, 0.5f * MIRIZOTimeEngine.TimeSpeed);
            #endregion

            #region Missile
            nuke_animTimer += elapsedTimeMilliseconds;
                // The frame steps 0 to 2 every 31 ms. A fire trail spawns at the top edge, -96 to
                // 95 units to the side, moving upward.
                if (nuke_animTimer > 31.0f)
                {
                    nuke_animFrameY++;
                    if (nuke_animFrameY > 2)
                    {
                        nuke_animFrameY = 0;
                    }
                    MIRIZOParticleEngine.GetInstance().Make_FireTrail(new Vector2(Center.X + Game1.RandomNumber.Next(-96, 96), MinY), new Vector2(0,-16), true, true);
                    nuke_animTimer = 0.0f;
                }
        #endregion
        }
        public override void Draw(SpriteBatch spriteBatch)
        {
            #region Missile
            // The frames are stacked vertically, 104 pixels apart, starting at x 682.
            spriteBatch.Draw(
                            spriteSheet,
                            Center - shakeVector,
                            new Rectangle(682, 104 * nuke_animFrameY, 70, 104),
                            Color.White,
                            0.0f,
                            new Vector2(35, 52),
                            4.0f,
                            SpriteEffects.None,
                            0.0f);
            #endregion

            base.Draw(spriteBatch);
        }
        #endregion
    }

}
