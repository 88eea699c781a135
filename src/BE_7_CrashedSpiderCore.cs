/*
 * Draws a crashed, tilted mechanical wreck as a still composite of pieces cut from one sprite
 * sheet, with no update logic of its own. Every piece is drawn at scale 4, and offsets given in
 * sheet pixels are multiplied by 4 to match. The body pieces share one tilt, and the cover
 * positions rotate their local offsets by that same tilt so they stay attached. Limbs are tinted
 * darker than the body.
 */
namespace Bleed_II
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    public class BE_7_CrashedSpiderCore : BackgroundEntity
    {
        /// <summary>
        /// The shared tilt of -24° used by the body, the side pieces and both covers.
        /// </summary>
        private float bodyRotationRad = MathHelper.ToRadians(-24f);

        public BE_7_CrashedSpiderCore(Vector2 center) : base("Sprites/Bosses/7_spiderCore", center, 0f, 4f, BGTileSettings.None, Vector2.Zero)
        {
        }

        /// <summary>
        /// Every call uses layer depth 0, so with the default deferred sort mode each later piece
        /// paints over the earlier ones; reordering these calls changes the stacking.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            // These two calls use the same 50x192 source and pivot (25,166), near its lower end.
            // The second one is flipped and rotated differently, giving a second limb from the
            // same art.
            spriteBatch.Draw(base.BackgroundTexture, this.CenterFinal + ((Vector2) (new Vector2(-108f, -78f) * 4f)), new Rectangle?(new Rectangle(0x11e, 0, 50, 0xc0)), new Color(0x60, 0x60, 0x60), MathHelper.ToRadians(182f), new Vector2(25f, 166f), 4f, SpriteEffects.None, 0f);
            spriteBatch.Draw(base.BackgroundTexture, this.CenterFinal + ((Vector2) (new Vector2(182f, 52f) * 4f)), new Rectangle?(new Rectangle(0x11e, 0, 50, 0xc0)), new Color(0x60, 0x60, 0x60), MathHelper.ToRadians(93f), new Vector2(25f, 166f), 4f, SpriteEffects.FlipHorizontally, 0f);
            // A wider 70-pixel limb piece, tinted slightly lighter than the pair above.
            spriteBatch.Draw(base.BackgroundTexture, this.CenterFinal + ((Vector2) (new Vector2(-62f, 46f) * 4f)), new Rectangle?(new Rectangle(0xd8, 0, 70, 0xc0)), new Color(0x70, 0x70, 0x70), MathHelper.ToRadians(-20f), new Vector2(36f, 163f), 4f, SpriteEffects.None, 0f);
            spriteBatch.Draw(base.BackgroundTexture, this.CenterFinal + ((Vector2) (new Vector2(70f, -20f) * 4f)), new Rectangle?(new Rectangle(0xd8, 0, 70, 0xc0)), new Color(0x70, 0x70, 0x70), MathHelper.ToRadians(124f), new Vector2(36f, 163f), 4f, SpriteEffects.FlipHorizontally, 0f);
            spriteBatch.Draw(base.BackgroundTexture, this.bodyPosition, new Rectangle?(new Rectangle(0, 0, 0x9e, 0xc0)), this.drawColour, this.bodyRotationRad, new Vector2(79f, 113f), 4f, SpriteEffects.None, 0f);
            // The nuke cover is turned 90° less than the body.
            spriteBatch.Draw(base.BackgroundTexture, this.nukeCoverPosition, new Rectangle?(new Rectangle(0x132, 0x160, 0x34, 0x4e)), this.drawColour, this.bodyRotationRad - MathHelper.ToRadians(90f), new Vector2(26f, 39f), 4f, SpriteEffects.None, 0f);
            // These three pieces lean 3° away from the body tilt. The three calls after them are
            // mirrored copies: each flipped origin x is the 58-pixel width minus the unflipped one
            // (75 and -17, 73 and -15, 54 and 4), which mirrors the pivot.
            spriteBatch.Draw(base.BackgroundTexture, this.bodyPosition, new Rectangle?(new Rectangle(0x9e, 0, 0x3a, 40)), this.drawColour, this.bodyRotationRad + MathHelper.ToRadians(-3f), new Vector2(75f, 45f), 4f, SpriteEffects.None, 0f);
            spriteBatch.Draw(base.BackgroundTexture, this.bodyPosition, new Rectangle?(new Rectangle(0x9e, 40, 0x3a, 0x42)), this.drawColour, this.bodyRotationRad + MathHelper.ToRadians(-3f), new Vector2(73f, 72f), 4f, SpriteEffects.None, 0f);
            spriteBatch.Draw(base.BackgroundTexture, this.bodyPosition, new Rectangle?(new Rectangle(0x9e, 0x6a, 0x3a, 86)), this.drawColour, this.bodyRotationRad + MathHelper.ToRadians(-3f), new Vector2(54f, 95f), 4f, SpriteEffects.None, 0f);
            spriteBatch.Draw(base.BackgroundTexture, this.bodyPosition, new Rectangle?(new Rectangle(0x9e, 0, 0x3a, 40)), this.drawColour, this.bodyRotationRad - MathHelper.ToRadians(-3f), new Vector2(-17f, 45f), 4f, SpriteEffects.FlipHorizontally, 0f);
            spriteBatch.Draw(base.BackgroundTexture, this.bodyPosition, new Rectangle?(new Rectangle(0x9e, 40, 0x3a, 0x42)), this.drawColour, this.bodyRotationRad - MathHelper.ToRadians(-3f), new Vector2(-15f, 72f), 4f, SpriteEffects.FlipHorizontally, 0f);
            spriteBatch.Draw(base.BackgroundTexture, this.bodyPosition, new Rectangle?(new Rectangle(0x9e, 0x6a, 0x3a, 86)), this.drawColour, this.bodyRotationRad - MathHelper.ToRadians(-3f), new Vector2(4f, 95f), 4f, SpriteEffects.FlipHorizontally, 0f);
            spriteBatch.Draw(base.BackgroundTexture, this.bodyCoverPosition, new Rectangle?(new Rectangle(0x150, 0, 110, 0x6c)), this.drawColour, this.bodyRotationRad, new Vector2(55f, 59f), 4f, SpriteEffects.None, 0f);
            // Drawn with zero rotation, so it stays upright whatever the body tilt is.
            spriteBatch.Draw(base.BackgroundTexture, this.bodyCoverPosition, new Rectangle?(new Rectangle(0x192, 0xde, 40, 40)), this.drawColour, 0f, new Vector2(20f, 20f), 4f, SpriteEffects.None, 0f);
        }

        private Vector2 bodyCoverPosition
        {
            get
            {
                // Turns (0,64) by the tilt. At -24° that gives about (26, 58.5) from the body
                // position.
                return (this.bodyPosition + Vector2.Transform((Vector2) ((new Vector2(0f, 16f) * 4f)), Matrix.CreateRotationZ(this.bodyRotationRad)));
            }
        }

        private Vector2 bodyPosition
        {
            get
            {
                return this.CenterFinal;
            }
        }

        private Color drawColour
        {
            get
            {
                return Color.Gray;
            }
        }

        private Vector2 nukeCoverPosition
        {
            get
            {
                // Turns (0,-168) by the tilt. At -24° that gives about (-68, -153.5).
                return (this.bodyPosition + Vector2.Transform((Vector2) ((new Vector2(0f, -42f) * 4f)), Matrix.CreateRotationZ(this.bodyRotationRad)));
            }
        }
    }
}
