/*
 * A floor entity carrying a slope angle, kept within plus or minus 45 degrees and also given in
 * radians and as a signed fraction of 45. Its Draw does nothing unless hitbox drawing is on. When
 * it is on, it shows the bounding box, a bar rotated to the slope angle and a marker at the
 * center.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace Bleed_II
{
    public class SlopedFloor : Entity
    {
        #region member variables
        private float rotationDegrees;
        #endregion
        #region constructors
        public SlopedFloor() : base()
        {

        }
        #endregion
        #region properties
        public float RotationDegrees
        {
            get { return rotationDegrees; }
            // Out-of-range angles are clamped, not rejected, so 60 is stored as 45.
            set { rotationDegrees = MathHelper.Clamp(value, -45, 45); }
        }
        public float RotationRadians
        {
            get { return MathHelper.ToRadians(RotationDegrees); }
        }
        public float RotationPercent
        {
            // Ranges from -1 to 1, so for example 22.5 degrees gives 0.5.
            get { return RotationDegrees / 45.0f; }
        }
        #endregion
        #region functions
        public override void Draw(SpriteBatch spriteBatch)
        {
            if (MIRIZOCheatEngine.DrawHitboxes == false) { return; }

            spriteBatch.Draw(Game1.Empty, new Rectangle((int)MinX, (int)MinY, Width, Height), new Color(128, 0, 0, 128));
            // This bar is rotated by the slope angle around the entity's center.
            spriteBatch.Draw(Game1.Empty, Center, null, new Color(128, 128, 128, 128), RotationRadians, new Vector2(1, 0), new Vector2(Width / 2, (Height / 4)), SpriteEffects.None, 0);
            spriteBatch.Draw(Game1.Empty, Center, null, new Color(128, 128, 128, 128), 0.0f, new Vector2(1, 1), new Vector2(32, 32), SpriteEffects.None, 0);
            //no need to draw main tile - will be taken care of by level meshdata instead.
            base.Draw(spriteBatch);
        }
        #endregion
    }
}
