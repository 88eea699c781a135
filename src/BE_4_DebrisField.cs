/*
 * Scrolls a strip of large debris sprites sideways at a fixed tilt. Each copy is drawn as a plain
 * layer and then a fire layer tinted by the inherited Colour. Update moves the horizontal offset
 * left on every call and wraps it within 0..2560. Draw repeats the strip at three points 2560
 * apart along the tilted axis, so the wrap shows no gap. The strip's centre follows the camera's
 * view centre or blends toward a fixed position by OverrideLerp.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class BE_4_DebrisField : BackgroundEntity
    {
        /// <summary>
        /// Scroll offset in unrotated strip space; Y starts at 850 and is exposed through OffsetY.
        /// </summary>
        Vector2 offset = new Vector2(0,850);
        Texture2D debrisNormal, debrisFire;

        float overrideLerp;

        Vector2 finalPosition = Vector2.Zero;

        public BE_4_DebrisField(Vector2 finalPosition) : 
            base(null, Vector2.Zero, 0, 4, BGTileSettings.None, Vector2.Zero)
        {
            debrisNormal = Game1.Instance.Content.Load<Texture2D>("Sprites/Backgrounds/4_launch/4_launch_debrisLargeBG");
            debrisFire = Game1.Instance.Content.Load<Texture2D>("Sprites/Backgrounds/4_launch/4_launch_debrisLargeFireBG");

            this.finalPosition = finalPosition;
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            // Scrolls left each update by 64 times the time speed and the shared reduced-motion
            // factor; the Offset setter wraps the result.
            Offset = new Vector2(Offset.X - 64 * MIRIZOTimeEngine.TimeSpeed * BackgroundEntity.REDUCED_MOTION_FACTOR, Offset.Y);

            // With no final position given, the blend is pinned to 0 so the strip stays on the
            // camera.
            if (finalPosition == Vector2.Zero)
            {
                OverrideLerp = 0;
            }
        }

        private float Rotation
        {
            get
            {
                return MathHelper.ToRadians(-25);
            }
        }

        public float OffsetY
        {
            get { return offset.Y; }
            set { offset.Y = value; }
        }

        private Vector2 Offset
        {
            get 
            {
                return offset;
            }
            set
            {
                offset = value;
                // Wraps by at most one 2560 span per set. With a step of 64, X = 30 becomes -34
                // and then 2526.
                if (offset.X < 0)
                    offset.X += 2560;
                if (offset.X > 2560)
                    offset.X -= 2560;
            }
        }

        public float OverrideLerp
        {
            get { return overrideLerp; }
            set { overrideLerp = MathHelper.Clamp(value, 0, 1); }
        }

        Vector2 DrawCenter
        {
            get
            {
                var camera = GameState_Playing.Camera;
                var viewCenter = camera.ViewArea.Center;
                // OverrideLerp 0 gives the camera's view centre and 1 gives finalPosition.
                return Vector2.Lerp(new Vector2(viewCenter.X, GameState_Playing.Camera.ViewArea.Center.Y),
                    finalPosition, OverrideLerp);
            }
        }

        Vector2 DrawCenterL
        {
            get
            {
                // The copies one period to each side are rotated by the same -25° as the sprites,
                // so all three line up along the tilted strip.
                return DrawCenter + Vector2.Transform(Offset - new Vector2(2560,0), Matrix.CreateRotationZ(Rotation));
            }
        }

        Vector2 DrawCenterM
        {
            get
            {
                return DrawCenter + Vector2.Transform(Offset, Matrix.CreateRotationZ(Rotation));
            }
        }

        Vector2 DrawCenterR
        {
            get
            {
                return DrawCenter + Vector2.Transform(Offset + new Vector2(2560,0), Matrix.CreateRotationZ(Rotation));
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(debrisNormal, DrawCenterL, null, Color.White, Rotation, new Vector2(320, 180), 4, SpriteEffects.None, 0);
            spriteBatch.Draw(debrisNormal, DrawCenterM, null, Color.White, Rotation, new Vector2(320, 180), 4, SpriteEffects.None, 0);
            spriteBatch.Draw(debrisNormal, DrawCenterR, null, Color.White, Rotation, new Vector2(320, 180), 4, SpriteEffects.None, 0);

            spriteBatch.Draw(debrisFire, DrawCenterL, null, Colour, Rotation, new Vector2(320, 180), 4, SpriteEffects.None, 0);
            spriteBatch.Draw(debrisFire, DrawCenterM, null, Colour, Rotation, new Vector2(320, 180), 4, SpriteEffects.None, 0);
            spriteBatch.Draw(debrisFire, DrawCenterR, null, Colour, Rotation, new Vector2(320, 180), 4, SpriteEffects.None, 0);
        }
    }
}
