/*
 * Draws a skywalk background that stays whole until it is exploded into pieces that fall away.
 * Before the trigger, Draw shows one stretched middle strip and two end pieces. The constructor
 * also builds eleven loose pieces, each with a sheet rectangle and a start position. Explode gives
 * every piece a velocity and a target rotation based on how far it sits from the centre
 * horizontally. After that, Update moves every piece under gravity, and Draw shows the pieces
 * instead of the whole walk. Reset must be called before a collapse, because a piece's centre
 * stays at zero until Reset copies its start position in.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Bleed_II
{
    public class BE_7_DestructibleSkywalk : BackgroundEntity
    {
        private bool isTriggered;
        /// <summary>
        /// The start positions are taken from CenterActual when the object is built, so moving the
        /// entity later does not move them.
        /// </summary>
        private List<skywalkComponent> skywalkComponentList = new List<skywalkComponent>();

        public BE_7_DestructibleSkywalk(Vector2 center) : base("Sprites/Backgrounds/7_final/7_final_skywalk", center, 0f, 4f, BGTileSettings.None, Vector2.Zero)
        {
            this.skywalkComponentList.Clear();
            // Offsets are in sheet pixels multiplied by the draw scale of 4; (13,104) becomes
            // (52,416) from the centre.
            this.skywalkComponentList.Add(new skywalkComponent(this.CenterActual + ((Vector2) ((new Vector2(13f, 104f) * 4f))), new Rectangle(0x206, 0, 0xa2, 0x52)));
            this.skywalkComponentList.Add(new skywalkComponent(this.CenterActual + ((Vector2) ((new Vector2(-101f, 104f) * 4f))), new Rectangle(0x220, 0x52, 0x98, 0x52)));
            this.skywalkComponentList.Add(new skywalkComponent(this.CenterActual + ((Vector2) ((new Vector2(125f, 104f) * 4f))), new Rectangle(0x180, 0, 0x86, 0x52)));
            this.skywalkComponentList.Add(new skywalkComponent(this.CenterActual + ((Vector2) ((new Vector2(-294f, -59f) * 4f))), new Rectangle(410, 0x52, 0x86, 0xac)));
            this.skywalkComponentList.Add(new skywalkComponent(this.CenterActual + ((Vector2) ((new Vector2(126f, -104f) * 4f))), new Rectangle(410, 0xfe, 0x88, 0x52)));
            this.skywalkComponentList.Add(new skywalkComponent(this.CenterActual + ((Vector2) ((new Vector2(256f, 61f) * 4f))), new Rectangle(180, 0, 0xcc, 0xa8)));
            this.skywalkComponentList.Add(new skywalkComponent(this.CenterActual + ((Vector2) ((new Vector2(-249f, 56f) * 4f))), new Rectangle(0xb6, 0xa8, 0xe4, 0xb2)));
            this.skywalkComponentList.Add(new skywalkComponent(this.CenterActual + ((Vector2) ((new Vector2(265f, -58f) * 4f))), new Rectangle(0x222, 0xa4, 190, 0xae)));
            this.skywalkComponentList.Add(new skywalkComponent(this.CenterActual + ((Vector2) ((new Vector2(-163f, -76f) * 4f))), new Rectangle(0, 290, 0xb6, 0x8a)));
            this.skywalkComponentList.Add(new skywalkComponent(this.CenterActual + ((Vector2) ((new Vector2(-41f, -104f) * 4f))), new Rectangle(270, 0x15a, 0x66, 0x52)));
            this.skywalkComponentList.Add(new skywalkComponent(this.CenterActual + ((Vector2) ((new Vector2(38f, -104f) * 4f))), new Rectangle(0xb6, 0x15a, 0x58, 0x52)));
        }

        /// <summary>
        /// Pieces more than 1100 units to either side of the centre are moved down to y 9999 and
        /// keep falling from there. Because Explode runs only once, calling this after an earlier
        /// explosion only moves pieces.
        /// </summary>
        public void Collapse_SpiderCoreFightOnly()
        {
            this.Explode();
            foreach (skywalkComponent component in this.skywalkComponentList)
            {
                if ((component.Center.X < (this.CenterFinal.X - 1100f)) || (component.Center.X > (this.CenterFinal.X + 1100f)))
                {
                    component.Center = new Vector2(component.Center.X, 9999f);
                }
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            if (this.isTriggered)
            {
                foreach (skywalkComponent component in this.skywalkComponentList)
                {
                    component.Draw(spriteBatch, BackgroundTexture);
                }
            }
            else
            {
                // The 8-pixel-wide strip is stretched by (180,4) to 1440 by 1160, centred by the
                // origin (4,145). The end pieces sit at ±263*4 = ±1052.
                spriteBatch.Draw(BackgroundTexture, this.CenterFinal, new Rectangle?(new Rectangle(4, 0, 8, 0x122)), Color.White, 0f, new Vector2(4f, 145f), new Vector2(180f, 4f), SpriteEffects.None, 0f);
                spriteBatch.Draw(BackgroundTexture, this.CenterFinal + ((Vector2) ((new Vector2(-263f, 0f) * 4f))), new Rectangle?(new Rectangle(0, 0, 180, 290)), Color.White, 0f, new Vector2(90f, 145f), 4f, SpriteEffects.None, 0f);
                spriteBatch.Draw(BackgroundTexture, this.CenterFinal + ((Vector2) ((new Vector2(263f, 0f) * 4f))), new Rectangle?(new Rectangle(0, 0, 180, 290)), Color.White, 0f, new Vector2(90f, 145f), 4f, SpriteEffects.None, 0f);
            }
        }

        public void Explode()
        {
            if (!this.isTriggered)
            {
                this.isTriggered = true;
                Vector2 zero = Vector2.Zero;
                float x = 0f;
                foreach (skywalkComponent component in this.skywalkComponentList)
                {
                    // t is the horizontal distance divided by 1000, clamped to 0..1. Pieces near
                    // the centre get the strongest upward push (-24) and the largest turn (180°).
                    // For a piece 500 units to the right, t is 0.5, giving velocity (1.5,-18) and
                    // a rotation of -130°.
                    zero.X = MathHelper.Lerp(3f, 0f, MathHelper.Clamp((float) (Math.Abs((float) (component.Center.X - this.CenterFinal.X)) / 1000f), 0f, 1f));
                    zero.Y = MathHelper.Lerp(-24f, -12f, MathHelper.Clamp((float) (Math.Abs((float) (component.Center.X - this.CenterFinal.X)) / 1000f), 0f, 1f));
                    x = MathHelper.Lerp(-180f, -80f, MathHelper.Clamp((float) (Math.Abs((float) (component.Center.X - this.CenterFinal.X)) / 1000f), 0f, 1f));
                    // Pieces on the left have their sideways speed and turn flipped and scaled by
                    // 0.9, so the piece at -500 gets (-1.35,-18) and 117°. Pieces above the centre
                    // are thrown 1.5 times harder upward.
                    if (component.Center.X < this.CenterFinal.X)
                    {
                        zero.X *= -0.9f;
                        x *= -0.9f;
                    }
                    if (component.Center.Y < this.CenterFinal.Y)
                    {
                        zero.Y *= 1.5f;
                    }
                    component.Trigger(zero, MathHelper.ToRadians(x));
                }
            }
        }

        public void Reset()
        {
            this.isTriggered = false;
            foreach (skywalkComponent component in this.skywalkComponentList)
            {
                component.Reset();
            }
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            // Calls on untriggered pieces do nothing, so this loop is harmless before Explode.
            foreach (skywalkComponent component in this.skywalkComponentList)
            {
                component.Update(elapsedTimeMilliseconds);
            }
            base.Update(elapsedTimeMilliseconds);
        }

        /// <summary>
        /// One loose piece of the walk, drawn around the centre of its source rectangle. It flies
        /// only between Trigger and the moment it drops out of view.
        /// </summary>
        private class skywalkComponent
        {
            private float finalRotationRad;
            private Vector2 initialCenter = Vector2.Zero;
            private bool isTriggered;
            private float rotationRad;
            private Microsoft.Xna.Framework.Rectangle textureSource = new Microsoft.Xna.Framework.Rectangle();
            private Vector2 velocity = Vector2.Zero;
            private Vector2 center = Vector2.Zero;

            public skywalkComponent(Vector2 initialCenter, Microsoft.Xna.Framework.Rectangle textureSource)
            {
                this.initialCenter = initialCenter;
                this.textureSource = textureSource;
            }

            public void Draw(SpriteBatch spriteBatch, Texture2D spriteSheet)
            {
                spriteBatch.Draw(spriteSheet, this.center, new Rectangle?(this.textureSource), Color.White, this.rotationRad, new Vector2((float) (this.textureSource.Width / 2), (float) (this.textureSource.Height / 2)), 4f, SpriteEffects.None, 0f);
            }

            public void Reset()
            {
                this.center = this.initialCenter;
                this.velocity = Vector2.Zero;
                this.isTriggered = false;
                this.rotationRad = 0f;
                this.finalRotationRad = 0f;
            }

            public void Trigger(Vector2 velocity, float finalRotationRad)
            {
                // A repeat trigger is ignored. A first trigger spawns four particles (two per loop
                // pass) near the piece before storing the motion.
                if (!this.isTriggered)
                {
                    this.isTriggered = true;
                    for (int i = 0; i < 2; i++)
                    {
                        MIRIZOParticleEngine.GetInstance().MakeParticle(this.center + (MIRIZOUtility.GetRandomVector2() * 320f), MIRIZOUtility.GetRandomVector2(-45, 0x2d) * 8f, -1f, new Microsoft.Xna.Framework.Rectangle(0x220, 0xeb, 0x1a, 0x1a), null, Color.White, 0xff, 0f, 0f, 0f, 4f, 1f, 0x10, 5, true, Game1.RandomNumber.Next(0, 250), -1, false, true);
                        MIRIZOParticleEngine.GetInstance().MakeParticle(this.center + (MIRIZOUtility.GetRandomVector2() * 160f), MIRIZOUtility.GetRandomVector2(-45, 0x2d) * 8f, -1f, new Microsoft.Xna.Framework.Rectangle(0x220, 0xeb, 0x1a, 0x1a), null, Color.White, 0xff, 0f, 0f, 0f, 4f, 1f, 0x10, 5, true, Game1.RandomNumber.Next(0, 250), -1, false, true);
                    }
                    this.velocity = velocity;
                    this.finalRotationRad = finalRotationRad;
                }
            }

            public void Update(float elapsedTimeMilliseconds)
            {
                if (this.isTriggered)
                {
                    // Gravity is scaled by the piece's weight and by time speed. The vertical
                    // speed is then held within -99..35, which caps how fast a piece can fall.
                    this.velocity += (GameState_Playing.Gravity * WEIGHT) * MIRIZOTimeEngine.TimeSpeed;
                    this.velocity.Y = MathHelper.Clamp(this.velocity.Y, -99f, 35f);
                    this.center += this.velocity * MIRIZOTimeEngine.TimeSpeed;
                    // The rotation eases 2.5% of the remaining gap toward the target each frame at
                    // normal time speed, so it approaches the target without a fixed end time.
                    this.rotationRad = MathHelper.Lerp(this.rotationRad, this.finalRotationRad, 0.025f * MIRIZOTimeEngine.TimeSpeed);
                    // Once a piece is more than 1024 units below the bottom of the camera view, it
                    // is parked at y -9999 and stops; clearing isTriggered lets a later Trigger
                    // launch it again.
                    if (this.Center.Y > (Game1.Camera.ViewArea.Bottom + 0x400))
                    {
                        this.center.Y = -9999f;
                        this.velocity.Y = 0f;
                        this.isTriggered = false;
                    }
                }
            }

            public Vector2 Center
            {
                get { return  center; }
                set { center = value; }
            }

            private float WEIGHT
            {
                get
                {
                    // The integer division happens before the multiply by 8, so area under 40000
                    // gives 0 and is clamped up to 6, while 40000 or more gives 8. Of the eleven
                    // pieces built here, only the 228x178 one (area 40584) weighs 8.
                    return MathHelper.Clamp((float) (((this.textureSource.Width * this.textureSource.Height) / 0x9c40) * 8f), (float) 6f, (float) 8f);
                }
            }
        }
    }
}
