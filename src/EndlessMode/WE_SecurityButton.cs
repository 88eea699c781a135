/*
 * A hittable switch that lights up for 1500 ms when struck, then goes dark again unless a linked
 * door locks it on. activeTimer holds its whole state: zero is idle, a positive value is the lit
 * time left and is counted down in Update, and -1, set by DoorOpened, keeps it lit for good. While
 * lit it ignores collisions, and Draw picks the lit or unlit frame, rotated by the quarter turns
 * given to SetParameters.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;

namespace Bleed_II.EndlessMode {
    public class WE_SecurityButton : WorldEntity{
        
        public WE_SecurityButton() {
            Width = 128;
            Height = 128;
            blocksPlayer = false;
        }

        Texture2D spriteSheet;
        float rotationRad;

        private int ACTIVE_TIME {
            get { return 1500; }
        }

        public override int GetDrawOrder() {
            return 5010;
        }

        protected override void loadContent() {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Enemies/enemies");
            base.loadContent();
        }

        public override void Initialize() {
            ignoreAllCollisions = false;
            activeTimer = 0.0f;
            rotationRad = 0.0f;
            base.Initialize();
        }

        /// <summary>
        /// rotation counts quarter turns and is clamped to 0..3, so 2 gives 180 degrees and 7 gives
        /// 270.
        /// </summary>
        public void SetParameters(int rotation) {
            rotation = (int)MathHelper.Clamp(rotation, 0.0f, 3.0f);
            rotationRad = MathHelper.ToRadians(90f) * rotation;
        }

        float activeTimer;

        public bool Active {
            get {
                // The -1 set by DoorOpened is also nonzero, so a button locked by its door reports
                // Active permanently.
                if (activeTimer == 0)
                    return false;
                else
                    return true;
            }
        }

        public void DoorOpened() {
            // The value is negative, so Update never counts it down and wasHit ignores any later
            // hits.
            activeTimer = -1;
        }

        protected override void wasHit(int damageAmount, int weaponCode, Vector2 bulletDirection) {
            if (activeTimer < 0) //if door's already open
                return;
            
            MIRIZOAudioEngine.PlaySound("Security Environment button press", Center, 1.0f, -99, false);
            // Offsets are in sprite pixels multiplied by the draw scale of 4, then rotated with
            // the button, so the puffs leave from the same spots on the sprite at any rotation.
            MIRIZOParticleEngine.GetInstance().Make_ColouredSmoke(Center + Vector2.Transform(new Vector2(-16f, -8f) * (4 / 1), Matrix.CreateRotationZ(rotationRad))
                , Vector2.Transform(new Vector2(-8f, -2f), Matrix.CreateRotationZ(rotationRad)), ReflectType.Purple, true);
            MIRIZOParticleEngine.GetInstance().Make_ColouredSmoke(Center + Vector2.Transform(new Vector2(16f, -8f) * (4 / 1), Matrix.CreateRotationZ(rotationRad))
                , Vector2.Transform(new Vector2(8f, -2f), Matrix.CreateRotationZ(rotationRad)), ReflectType.Purple, true);

            // A hit sets the timer to the full 1500 ms rather than adding to any time that is
            // left.
            activeTimer = ACTIVE_TIME;
            base.wasHit(damageAmount, weaponCode, bulletDirection);
        }

        public override void Update(float elapsedTimeMilliseconds) {
            if (activeTimer > 0) {
                activeTimer -= elapsedTimeMilliseconds;
                // When the timer drops to zero or below, the yellow puffs play and the timer is
                // cleared to exactly 0, so the button is idle again and accepts hits.
                if (activeTimer <= 0) {
                    MIRIZOAudioEngine.PlaySound("Mine Attach", Center);
                    MIRIZOParticleEngine.GetInstance().Make_ColouredSmoke(Center + Vector2.Transform(new Vector2(-8f, -6f) * (4 / 1), Matrix.CreateRotationZ(rotationRad))
                        , Vector2.Transform(new Vector2(-6f, -7f), Matrix.CreateRotationZ(rotationRad)), ReflectType.Yellow, true);
                    MIRIZOParticleEngine.GetInstance().Make_ColouredSmoke(Center + Vector2.Transform(new Vector2(0f, -9f) * (4 / 1), Matrix.CreateRotationZ(rotationRad))
                            , Vector2.Transform(new Vector2(1f, -11f), Matrix.CreateRotationZ(rotationRad)), ReflectType.Yellow, true);
                    MIRIZOParticleEngine.GetInstance().Make_ColouredSmoke(Center + Vector2.Transform(new Vector2(8f, -6f) * (4 / 1), Matrix.CreateRotationZ(rotationRad))
                        , Vector2.Transform(new Vector2(6f, -7f), Matrix.CreateRotationZ(rotationRad)), ReflectType.Yellow, true);

                    activeTimer = 0;
                }
            }

            base.Update(elapsedTimeMilliseconds);
            // This runs after base.Update, so the lit state, including the permanent -1 state,
            // decides collisions for the next frame.
            if (Active)
                ignoreAllCollisions = true;
            else
                ignoreAllCollisions = false;
        }

        public void KillMe() {
            alive = false; 
        }

        public override void Draw(SpriteBatch spriteBatch) {
            // Both frames are 42 by 36 pixels, side by side on the sheet, and are drawn at scale 4
            // around a point near their centre, so rotation turns the sprite about Center.
            if (Active) spriteBatch.Draw(spriteSheet, Center, new Rectangle(622, 406, 42, 36), Color.White, rotationRad, new Vector2(21, 19), 4, SpriteEffects.None, 0);
            else spriteBatch.Draw(spriteSheet, Center, new Rectangle(580, 406, 42, 36), Color.White, rotationRad, new Vector2(21, 19), 4, SpriteEffects.None, 0);
            base.Draw(spriteBatch);
        }

    }
}
