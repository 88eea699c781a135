/*
 * Plays a brief blade slash that deals damage through three enemy hitboxes, while its own body
 * ignores all collisions. Initialize creates the hitboxes and picks a random sprite row. Each
 * Update moves the swipe, places the hitboxes along an arc turned to the velocity angle, and steps
 * the animation until the swipe kills itself. Draw uses the same angle, so the velocity given at
 * spawn sets the slash direction.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

#pragma warning disable 1591

namespace Bleed_II {
    public class B_Rival_KatanaSwipe : Boss {

        Microsoft.Xna.Framework.Graphics.Texture2D spriteSheet;

        public B_Rival_KatanaSwipe() : base() {
            Width = Height = 128;

            maxHealth = 9999;
            damage = 10;
            knockback = 20;

            alwaysUpdate = true;
            collidesWithEntities = false;
            collidesWithTiles = false;
            ignoreAllCollisions = true;
        }

        float SWIPE_SCALE { get {  return 1.5f; } }

        public override int GetDrawOrder() {
            return 150;
        }

        protected override void loadContent() {
            spriteSheet = Game1.Instance.Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Sprites/Bosses/7_rival");

            base.loadContent();
        }

        EnemyHitbox hitboxL;
        EnemyHitbox hitboxM;
        EnemyHitbox hitboxR;

        /// <summary>
        /// Offsets are in sprite pixels, multiplied by 4 and by SWIPE_SCALE, then rotated by the
        /// heading. Unrotated, the left, middle and right boxes sit at (-96, -54), (0, -90) and
        /// (96, -54) from Center.
        /// </summary>
        Vector2 hitboxL_Position {
            get { return Center + Vector2.Transform(new Vector2(-16, -9) * 4 * SWIPE_SCALE, Matrix.CreateRotationZ(rotationRad)); }
        }
        Vector2 hitboxM_Position {
            get { return Center + Vector2.Transform(new Vector2(0, -15) * 4 * SWIPE_SCALE, Matrix.CreateRotationZ(rotationRad)); }
        }
        Vector2 hitboxR_Position {
            get { return Center + Vector2.Transform(new Vector2(16, -9) * 4 * SWIPE_SCALE, Matrix.CreateRotationZ(rotationRad)); }
        }

        public override void Initialize() {
            // Every Initialize makes three new hitboxes, sized 75, 120 and 75 pixels after
            // scaling.
            hitboxL = MIRIZOEntityEngine.Make_EnemyHitbox((int)(50*SWIPE_SCALE), (int)(50 * SWIPE_SCALE), this);
            hitboxM = MIRIZOEntityEngine.Make_EnemyHitbox((int)(80 * SWIPE_SCALE), (int)(80 * SWIPE_SCALE), this);
            hitboxR = MIRIZOEntityEngine.Make_EnemyHitbox((int)(50 * SWIPE_SCALE), (int)(50 * SWIPE_SCALE), this);

            animFrameX = 0;
            animTimer = 0;
            // Picks sprite row 0, 1 or 2, because the upper bound of Next is exclusive.
            animFrameY = Game1.RandomNumber.Next(0, 3);

            base.Initialize();
        }

        float animTimer;
        int animFrameX;
        int animFrameY;

        public override void Update(float elapsedTimeMilliseconds) {

            base.Update(elapsedTimeMilliseconds);

            // The hitboxes are moved after base.Update so they match the position reached on this
            // update.
            hitboxL.Teleport(hitboxL_Position);
            hitboxM.Teleport(hitboxM_Position);
            hitboxR.Teleport(hitboxR_Position);

            //Update animation
            animTimer += elapsedTimeMilliseconds;
            // Each frame lasts at least 17 ms. Once the frame index passes 4 the swipe kills
            // itself, so it shows five frames.
            if (animTimer >= 17) {
                animTimer = 0;
                animFrameX++;
            }
            if (animFrameX < 0 || animFrameX > 4) { this.alive = false; }
        }

        float rotationRad { get { return MIRIZOUtility.Vector2ToRadians(Velocity); } }

        public override void Draw(Microsoft.Xna.Framework.Graphics.SpriteBatch spriteBatch) {

            // Drawn rotated to the heading at scale 6, with source x = animFrameX × 52 and y = 556
            // + animFrameY × 32.
            spriteBatch.Draw(spriteSheet,
                             Center,
                             new Microsoft.Xna.Framework.Rectangle(
                                 animFrameX * 13 * 4,
                                 139 * 4 + animFrameY * 8 * 4,
                                 52, 32),
                             Microsoft.Xna.Framework.Color.White,
                             rotationRad,
                             new Microsoft.Xna.Framework.Vector2(26, 26),
                             4 * SWIPE_SCALE,
                             SpriteEffects.None,
                             0);


            base.Draw(spriteBatch);
            if (MIRIZOCheatEngine.DrawHitboxes) {
                hitboxL.Draw(spriteBatch);
                hitboxM.Draw(spriteBatch);
                hitboxR.Draw(spriteBatch);
            }
        }
    }
}
