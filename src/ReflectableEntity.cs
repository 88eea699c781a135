using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace Bleed_II
{
    /// <summary>
    /// Derived from Entity class. Layout for an entity with a changeable hitbox that can also be reflected/cut by the ninja.
    /// </summary>
    public abstract class ReflectableEntity : Entity
    {
        //====================  MEMBER VARIABLES  ====================//

        protected ReflectType reflectType = ReflectType.Unreflectable;
        private float reflectAlpha = 0.0f;
        private int reflectTextureOffset = 0;
        private Color debugDrawColor = Color.Red;

        //====================  CONSTRUCTORS  ====================//

        protected ReflectableEntity()
            : base()
        {

        }

        //====================  FUNCTIONS  ====================//

        /// <summary>
        /// use this to make a uniform warning throughout all enemy types
        /// </summary>
        /// <param name="pCenter">position to show particle at</param>
        /// <param name="pScale">scale for the overall effect (particularly the width and amount of stars visible)</param>
        /// <param name="pColour">type of star to show. use this with ennemy's own reflection colour for uniformity</param>
        protected void makeParticle_ReflectWarning(Vector2 pCenter, float pScale, ReflectType? pColour = null)
        {
            // A null colour falls back to this entity's own ReflectType, so callers can omit it
            // for the usual case.
            pColour = pColour ?? ReflectType;
            // Both source rectangles step 22 pixels down per ReflectType value, so the enum's
            // integer order must match the row order on the sprite sheet; for example, a value of
            // 2 reads rows 501 and 515.
            ReflectType lColour = (ReflectType)pColour; //converting from nullable version
            /*
             * 330, 457				200x14 => 200x14
             * 330, 457 + 22		200x14 => 200x14
             * 330, 457 + (22 * 2)	200x14 => 200x14
             * 
             * 330, 471				200x8  => 200x7
             * 330, 471 + (22 * 1)	200x8  => 200x7
             * 330, 471 + (22 * 2)	200x8  => 200x7
             */
            MIRIZOParticleEngine.GetInstance().MakeParticle(
                pCenter,															// position
                Vector2.Zero,														// velocity (pps)
                0.0f,																// rotation (radians)
                new Rectangle(330, 457 + ((int)lColour * 22), 200, 14),	        	// source rectangle (int x, int y, int width, int height)
                null,																//Nullable<Vector2> pSpriteOrigin = null,
                Color.White,														// color
                255,																//byte pAlpha = 255,
                1.0f,																//float pOriginalScale = 1.0f,
                0.0f,																//float pRotationSpeed = 0.0f,
                0.75f,																//float pDrawPriority = DEPTH_TEXT_DAMAGE,
                pScale,																//float pScaleGrowthRatePerFrame = 1.0f,
                1.01f,																//float pFadeGrowthRatePerFrame = 1.0f
                1,																	// texture row
                0,																	//int pStartNumberOfFramesForAlphaFade = 0,
                false,																//bool pDeterioratesAsTimePasses = false,
                0,																	//int pTimeDeteriorationDelay = 0,
                500,																//float pTimeRemaining = -1,
                false,																// local (spawn relative to screen?)
                false																// overlay (always on top of everything?)
                );
            // The second layer uses the thinner strip beneath the first one and is the only layer
            // given a rotation speed; both layers share position, scale and lifetime, so they
            // appear and expire together.
            MIRIZOParticleEngine.GetInstance().MakeParticle(
                pCenter,															// position
                Vector2.Zero,														// velocity (pps)
                0.0f,																// rotation (radians)
                new Rectangle(330, 471 + ((int)lColour * 22), 200, 8),	        	// source rectangle (int x, int y, int width, int height)
                null,																//Nullable<Vector2> pSpriteOrigin = null,
                Color.White,														// color
                255,																//byte pAlpha = 255,
                1.0f,																//float pOriginalScale = 1.0f,
                MathHelper.PiOver2,													//float pRotationSpeed = 0.0f,
                0.75f,																//float pDrawPriority = DEPTH_TEXT_DAMAGE,
                pScale,																//float pScaleGrowthRatePerFrame = 1.0f,
                1.01f,																//float pFadeGrowthRatePerFrame = 1.0f
                1,																	// texture row
                0,																	//int pStartNumberOfFramesForAlphaFade = 0,
                false,																//bool pDeterioratesAsTimePasses = false,
                0,																	//int pTimeDeteriorationDelay = 0,
                500,																//float pTimeRemaining = -1,
                false,																// local (spawn relative to screen?)
                false																// overlay (always on top of everything?)
                );
        }

        //  PROPERTIES  //

        public ReflectType ReflectType
        {
            get { return reflectType; }
            set { reflectType = value; }
        }

        public bool IsReflectable(ReflectType swordReflectType)
        {
            // An unreflectable entity can never be reflected, whatever the sword's type.
            if (reflectType == ReflectType.Unreflectable) { return false; }
            // A sword with no colour of its own reflects any coloured entity; a coloured sword
            // reflects only entities of the same colour.
            if (swordReflectType == ReflectType.Unreflectable) { return true; }
            if (swordReflectType == reflectType) { return true; }
            return false;
        }

        /// <summary>
        /// The base reaction to a perfect reflect only kills the entity; overrides decide what else
        /// happens with the direction and player.
        /// </summary>
        public virtual void WasReflected_Perfect(Vector2 reflectDirection, Player player)
        {
            alive = false;
        }

        public byte ReflectAlpha
        {
            // reflectAlpha is kept as a float so the lerp can creep toward its target. It is
            // clamped to 0..255 before the byte cast so a value set from outside can never wrap
            // around.
            get
            {
                return ((byte)MathHelper.Clamp(reflectAlpha, 0, (byte.MaxValue)));
            }
            set
            {
                reflectAlpha = value;
            }
        }

        public Color ReflectColour
        {
            get
            {
                return new Color((int)byte.MaxValue, (int)byte.MaxValue, (int)byte.MaxValue, (int)ReflectAlpha);
            }
        }

        public int ReflectTextureOffset
        {
           get
            {
                return reflectTextureOffset;
            }
        }

        /// <summary>
        /// Fades the overlay out faster (0.4 per frame) than it fades in (0.2), scaled by the time
        /// speed so slow motion slows the fade as well.
        /// </summary>
        protected void updateReflectOverlay()
        {
            if (ReflectType == ReflectType.Unreflectable)
            {
                reflectAlpha = MathHelper.Lerp(reflectAlpha, 0.0f, 0.4f * MIRIZOTimeEngine.TimeSpeed);
            }
            else
            {
                reflectAlpha = MathHelper.Lerp(reflectAlpha, (float)byte.MaxValue, 0.2f * MIRIZOTimeEngine.TimeSpeed);
                // Purple uses texture row 0, and every other reflectable colour shares row 1. The
                // offset is left unchanged while the entity is unreflectable, so the fading
                // overlay keeps its last colour.
                if (ReflectType == ReflectType.Purple) { reflectTextureOffset = 0; } else { reflectTextureOffset = 1; }
            }
        }

        //  ENTITY FUNCTIONS  //

        public override void Initialize()
        {
            // Resets the overlay so a reused entity does not start with the glow left over from
            // its previous life.
            reflectAlpha = 0.0f;
            ReflectType = ReflectType.Unreflectable;
            base.Initialize();
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            // The overlay is updated before the base update, so this frame's alpha follows the
            // ReflectType as it stood before the base logic ran.
            updateReflectOverlay();
            base.Update(elapsedTimeMilliseconds);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // This only draws the debug hitbox, tinted by reflect colour; the real sprite is left
            // to subclasses.
            if (MIRIZOCheatEngine.DrawHitboxes == false) { return; }

            if (reflectType == ReflectType.Purple)
            {
                debugDrawColor = new Color(255, 126, 233, 128);
            }
            else if (reflectType == ReflectType.Yellow)
            {
                debugDrawColor = new Color(255, 244, 126, 128);
            }
            else
            {
                debugDrawColor = new Color(128, 0, 0, 128);
            }

            // Game1.Empty is scaled by half the size around origin (1,1), which assumes it is a
            // 2x2 texture, so the quad covers Width x Height centred on Center.
            spriteBatch.Draw(Game1.Empty, Center, null, debugDrawColor, 0f, new Vector2(1, 1), new Vector2(Width / 2, Height / 2), SpriteEffects.None, 0f);
        }
    }
}
