/*
 * A guppy made of a body, flapping wings and a wandering eye, spawned and steered by the guppy
 * controller. The controller sets its offsets and teleports it every update, calls
 * MarkAsVulnerable and TileCollisions_Enable, eases RotationRad and sets DrawScale. While
 * invincible it draws a pulsing glow behind its parts; once vulnerable it switches to other
 * sprites and yellow death particles. As with the kitty, DrawScale (3.25–4) drives draw order,
 * brightness and whether it collides. Touching the floor ends it with a camera shake, while walls
 * and ceiling do nothing.
 */
namespace Bleed_II
{
    public class B_Valentine_PII_LilGuppy : Boss
    {
        protected Microsoft.Xna.Framework.Graphics.Texture2D spriteSheet;
        /// <summary>
        /// Offset from the controller's center, set in SetParameters and applied by the
        /// controller's PositionGuppies every update; the guppy never reads it itself.
        /// </summary>
        public float OffsetX;
        public float OffsetY;
        float rotationRad;
        Microsoft.Xna.Framework.Graphics.SpriteEffects spriteEffects;
        /// <summary>
        /// Initialize resets this through DrawScale to 3.25, so each spawn starts small, dim and
        /// not colliding.
        /// </summary>
        float drawScale = 4f;
        float posessedEffectScale = 4f; //How big the highlight is

        public B_Valentine_PII_LilGuppy()
        {
            Width = 72;
            Height = 48;
            alwaysUpdate = true;
            invincible = true;
            maxHealth = 8;
            damage = 10;
        }
        public override int GetDrawOrder()
        {
            // Same thresholds as the kitty: below 3.9 it draws after the player, while collisions
            // stay off up to 3.95.
            if (drawScale < 3.9f) //Kinda flexible
            {
                return (int)DrawOrder.AfterPlayer; //Should draw behind the player - disappears into the abyss
            }
            return (int)DrawOrder.BeforeBoss;
        }
        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load
                <Microsoft.Xna.Framework.Graphics.Texture2D>("Sprites/Bosses/6_valentine");
            base.loadContent();
        }
        #region Triggers
        /// <summary>
        /// Called by the controller on each smash update once its center passes the top quarter of
        /// the room, so the guppy can reach onTileCollision_Floor.
        /// </summary>
        public void TileCollisions_Enable()
        {
            collidesWithTiles = true;
        }
        public void TileCollisions_Disable()
        {
            collidesWithTiles = false;
        }
        /// <summary>
        /// Called by the controller for guppies inside the safe zone when the difficulty fills it.
        /// It also turns GuppyColour yellow and sends Draw to its non-glow branch.
        /// </summary>
        public void MarkAsVulnerable()
        {
            invincible = false;
        }
        #endregion
        public override void Initialize()
        {
            // Resets the two flags the controller toggles, so every spawn starts passing through
            // tiles and invincible.
            collidesWithTiles = false;
            invincible = true;

            // Random start frames (body 0–1, wings 0–3; Next's upper bound is exclusive) keep a
            // row of guppies from animating in lockstep.
            bodyFrameX = Game1.RandomNumber.Next(0, 2);
            animTimerBody = 0;
            wingFrameX = Game1.RandomNumber.Next(0, 4);
            animTimerWings = 0;

            //Spinning + scaling
            rotationRad = Microsoft.Xna.Framework.MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360));
            spriteEffects = Microsoft.Xna.Framework.Graphics.SpriteEffects.None;
            if (MIRIZOUtility.GetRandomBool())
            {
                spriteEffects = Microsoft.Xna.Framework.Graphics.SpriteEffects.FlipHorizontally;
            }
            DrawScale = SCALE_MIN;

            //Positioning
            OffsetX = 0;
            OffsetY = 0;
            base.Initialize();
        }
        public override void Update(float elapsedTimeMilliseconds)
        {
            base.Update(elapsedTimeMilliseconds);

            #region Animations
            animTimerBody += elapsedTimeMilliseconds;
            // The body alternates two frames every 125 ms and the wings cycle four frames every 31
            // ms. Both timers reset to 0, dropping overshoot.
            if (animTimerBody > 125f)
            {
                bodyFrameX++;
                if (bodyFrameX > 1)
                {
                    bodyFrameX = 0;
                }
                animTimerBody = 0;
            }
            animTimerWings += elapsedTimeMilliseconds;
            if (animTimerWings > 31f)
            {
                wingFrameX++;
                if (wingFrameX > 3)
                {
                    wingFrameX = 0;
                }
                animTimerWings = 0;
            }

            floatOffset = Microsoft.Xna.Framework.Vector2.Lerp(floatOffset, targetFloatOffset, 0.035f * MIRIZOTimeEngine.TimeSpeed);
            Microsoft.Xna.Framework.Vector2 difference = floatOffset - targetFloatOffset;
            if (difference.Length() <= 7f)
            {
                targetFloatOffset = MIRIZOUtility.GetRandomVector2() * 14f;
            }

            // Eye drift: eases 5% per update toward 12 times a random vector and retargets within
            // 4 px. eyeCenter limits how much of this offset shows.
            eyeOffset = Microsoft.Xna.Framework.Vector2.Lerp(eyeOffset, targetEyeOffset, 0.05f * MIRIZOTimeEngine.TimeSpeed);
            difference = eyeOffset - targetEyeOffset;
            if (difference.Length() <= 4f)
            {
                targetEyeOffset = MIRIZOUtility.GetRandomVector2() * 12f;
            }
            #endregion

            #region Scaling + Spinning
            // Spin speed depends on the flip: 2.5° per update unflipped (decreasing) and 2°
            // flipped (increasing), both times TimeSpeed. During a smash the controller also eases
            // RotationRad toward 0.
            if (spriteEffects == Microsoft.Xna.Framework.Graphics.SpriteEffects.None)
            {
                rotationRad -= Microsoft.Xna.Framework.MathHelper.ToRadians(2.5f) * MIRIZOTimeEngine.TimeSpeed;
            }
            else
            {
                rotationRad += Microsoft.Xna.Framework.MathHelper.ToRadians(2f) * MIRIZOTimeEngine.TimeSpeed;
            }
          
            // Same glow pulse as the kitty: whenever easing toward 4 brings it to 4.1 or below it
            // snaps to 4.5, about every ten updates at TimeSpeed 1.
            posessedEffectScale = Microsoft.Xna.Framework.MathHelper.Lerp(posessedEffectScale, SCALE_MAX, 0.15f * MIRIZOTimeEngine.TimeSpeed);
            if (posessedEffectScale <= SCALE_MAX + 0.1f)
            {
                posessedEffectScale = SCALE_MAX + 0.5f; //POSESSED
            }
            if (DrawScale <= 3.95f)
            {
                ignoreAllCollisions = true; //Can't hit you when it's scaled down. Nothing fancy
            }
            else
            {
                ignoreAllCollisions = false; //GET THE PLAYER TURNIP
            }
            #endregion
        }
        /// <summary>
        /// Read only by spawnDeathparticles to pick the particle sprites: yellow once vulnerable,
        /// purple while invincible.
        /// </summary>
        ReflectType GuppyColour
        {
            get
            {
                if (Invincible == false)
                {
                    return ReflectType.Yellow;
                }
                return ReflectType.Purple; //Default while dormant
            }
        }
        void spawnDeathparticles()
        {
            // Either 0 or 1. It shifts the first particle's source rect by 14 px and the two
            // extras' by 70 px, to their yellow versions.
            int yellowShine = 0;
            if (GuppyColour == ReflectType.Yellow)
            {
                yellowShine = 1;
            }
            // One particle at the wing pivot, sent along GetRandomVector2(-45, 45) times 4 to 11,
            // starting near the guppy's current rotation.
            MIRIZOParticleEngine.GetInstance().MakeParticle(wingCenter, MIRIZOUtility.GetRandomVector2(-45, 45) * (float)Game1.RandomNumber.Next(4, 12),
                                                         0f,
                                                         new Microsoft.Xna.Framework.Rectangle(370 + (yellowShine * 14), 412, 14, 20),
                                                         null, Microsoft.Xna.Framework.Color.White, (byte)255,
                                                         12f, rotationRad + Microsoft.Xna.Framework.MathHelper.ToRadians(1.0f), -2.0f, 4.5f, 1.0f,
                                                         1, 0, false, 0, -1, true, false);

            Microsoft.Xna.Framework.Vector2 distanceFromWing = Microsoft.Xna.Framework.Vector2.Zero;
            // Two more particles start 16 px from Center along a random direction and move outward
            // along that same direction at 4 to 9.
            for (int i = 0; i < 2; i++)
            {
                distanceFromWing = MIRIZOUtility.GetRandomVector2();
                MIRIZOParticleEngine.GetInstance().MakeParticle(Center + (distanceFromWing * 16f),
                                                             distanceFromWing * (float)Game1.RandomNumber.Next(4, 10),
                                                             2.0f,
                                                             new Microsoft.Xna.Framework.Rectangle(yellowShine * (14 * 5), 560, 14, 14),
                                                             null, Microsoft.Xna.Framework.Color.White, (byte)192,
                                                         8f, 0, 0, Game1.RandomNumber.Next(40, 60) * 0.1f, 1.0f,
                                                         Game1.RandomNumber.Next(16, 20), 4, true, 0, -1, true, false);
            }
        }
        /// <summary>
        /// Every path through die spawns the particles first, including KillMe and floor impact;
        /// only KillMe_Silent skips them.
        /// </summary>
        protected override void die(bool killedByPlayer = true)
        {
            //Add some clean particles for an artistic touch
            spawnDeathparticles();
            base.die(killedByPlayer);
        }
        public void KillMe()
        {
            die(false);
        }
        /// <summary>
        /// Clears alive without calling die, so there are no particles and none of base.die's work.
        /// The controller uses this to empty the safe zone.
        /// </summary>
        public void KillMe_Silent() //No sound, or particles
        {
            alive = false;
        }
        #region Collision
        /// <summary>
        /// Left empty, so hitting a ceiling or wall during the fall does nothing here; only the
        /// floor reacts.
        /// </summary>
        protected override void onTileCollision_Ceiling(Microsoft.Xna.Framework.Vector2 adjVector, int tileNumber) { }
        protected override void onTileCollision_LeftSide(Microsoft.Xna.Framework.Vector2 adjVector, int tileNumber) { }
        protected override void onTileCollision_RightSide(Microsoft.Xna.Framework.Vector2 adjVector, int tileNumber) { }
        protected override void onTileCollision_Floor(Microsoft.Xna.Framework.Vector2 adjVector, int tileNumber)
        {
            // The impact sound plays only within 128 px of the room's bottom edge, while the shake
            // and the death happen on any floor contact.
            if (Center.Y > BossRoom_MaxY - 128)
            {
                MIRIZOAudioEngine.PlaySound("Valentine Zombie Guppies Hit Ground", Center, 1f, -99f, true); //Big Impact sound
            }
            Game1.Camera.Shake(24, 0.95f);
            // false means the particles and base death still happen, but the death is not credited
            // to the player.
            die(false);
        }
        #endregion

        #region Scaling
        public float SCALE_MIN
        {
            get
            {
                return 3.25f;
            }
        }
        public float SCALE_MAX
        {
            get
            {
                return 4.0f;
            }
        }
        float BRIGHTNESS_MIN
        {
            get
            {
                return 96;
            }
        }
        float BRIGHTNESS_MAX
        {
            get
            {
                return 255;
            }
        }
        public float DrawScale
        {
            get
            {
                return drawScale;
            }
            set
            {
                drawScale = Microsoft.Xna.Framework.MathHelper.Clamp(value, SCALE_MIN, SCALE_MAX);
            }
        }
        float ScaledAmount  //Morph value between scale_min/scale_max
        {
            get
            {
                return (DrawScale - SCALE_MIN) / (SCALE_MAX - SCALE_MIN);
            }
        }
        float drawBrightness
        {
            get
            {
                return Microsoft.Xna.Framework.MathHelper.Lerp(BRIGHTNESS_MIN, BRIGHTNESS_MAX, Microsoft.Xna.Framework.MathHelper.Clamp(ScaledAmount, 0.0f, 1.0f));
            }
        }
        Microsoft.Xna.Framework.Color DrawColor
        {
            get
            {
                return new Microsoft.Xna.Framework.Color( (byte)drawBrightness, (byte)drawBrightness, (byte)drawBrightness);
            }
        }
        float PosessedEffectScale
        {
            get
            {
                return posessedEffectScale * (DrawScale / SCALE_MAX);
            }
        }
        #endregion
        #region Centers
        /// <summary>
        /// Public so the controller can ease every guppy upright during a smash.
        /// </summary>
        public float RotationRad
        {
            get
            {
                return rotationRad;
            }
            set
            {
                rotationRad = value;
            }
        }
        Microsoft.Xna.Framework.Vector2 drawCenter
        {
            get
            {
                return Center + FlinchVector + ShakeVector + floatOffset;
            }
        }
        Microsoft.Xna.Framework.Vector2 wingCenter //Pivot point
        {
            get
            {
                Microsoft.Xna.Framework.Vector2 rotationPoint = new Microsoft.Xna.Framework.Vector2(36f, -56f); //Bottom left of body (as if not flipped)
                if (spriteEffects == Microsoft.Xna.Framework.Graphics.SpriteEffects.None) //If not flipped, just shift this point
                {
                    rotationPoint.X *= -1;
                }
                // The pivot offset is in full-scale pixels, so it is scaled by DrawScale / 4 and
                // then rotated with the sprite. Example: unflipped, at DrawScale 3.25 and rotation
                // 0, (36, -56) becomes (-36, -56) × 0.8125 = (-29.25, -45.5) from drawCenter.
                return drawCenter + Microsoft.Xna.Framework.Vector2.Transform(rotationPoint * (DrawScale / SCALE_MAX), Microsoft.Xna.Framework.Matrix.CreateRotationZ(rotationRad));
            }
        }
        Microsoft.Xna.Framework.Vector2 eyeOffset = Microsoft.Xna.Framework.Vector2.Zero;
        Microsoft.Xna.Framework.Vector2 targetEyeOffset = Microsoft.Xna.Framework.Vector2.Zero;
        Microsoft.Xna.Framework.Vector2 eyeCenter //Eyes - can move around
        {
            get
            {
                Microsoft.Xna.Framework.Vector2 rotationPoint = new Microsoft.Xna.Framework.Vector2(8f, -6f); //Top left of body (as if not flipped)
                if (bodyFrameX == 1) //Other half of animation is shifted by 4 px - inelegant but works
                {
                    rotationPoint.X += 4;
                }
                // Mirrored on the opposite condition to wingCenter, which negates its X when not
                // flipped.
                if (spriteEffects != Microsoft.Xna.Framework.Graphics.SpriteEffects.None) //If flipped, flip this point again
                {
                    rotationPoint.X *= -1;
                }
                Microsoft.Xna.Framework.Vector2 adjustOffset = eyeOffset;
                // This is not a clamp along the same direction. Past 8 px the wandering offset is
                // swapped for one of length 8 along Velocity, so the eye can jump when the limit
                // is crossed.
                if (adjustOffset.Length() > 8f) //Limit it so it won't overlap with the wings. It adjusts to stay rotated to Velocity
                {
                    adjustOffset = MIRIZOUtility.SafeNormalize(Velocity) * 8f;
                }
                // The point and the eye drift scale with the sprite and then rotate with it.
                return drawCenter + Microsoft.Xna.Framework.Vector2.Transform((rotationPoint + adjustOffset) * (DrawScale / SCALE_MAX), Microsoft.Xna.Framework.Matrix.CreateRotationZ(rotationRad));
            }
        }
        #endregion
        #region Floating
        Microsoft.Xna.Framework.Vector2 floatOffset = Microsoft.Xna.Framework.Vector2.Zero;
        Microsoft.Xna.Framework.Vector2 targetFloatOffset = Microsoft.Xna.Framework.Vector2.Zero;
        float animTimerBody = 0;
        float animTimerWings = 0;
        int bodyFrameX = 0;
        int wingFrameX = 0;
        #endregion
        public override void Draw(Microsoft.Xna.Framework.Graphics.SpriteBatch spriteBatch)
        {
            // Invincible guppies draw glow copies of wings and body behind their normal parts.
            // Vulnerable ones draw no glow and use other source rects for wings, body and eye.
            if (Invincible == true)
            {
                #region Posessed Effect (Back)
                // Wings pivot on wingCenter and the body on drawCenter, so the wings swing around
                // the body as it rotates. The glow versions use PosessedEffectScale.
                spriteBatch.Draw(spriteSheet, wingCenter,
                   new Microsoft.Xna.Framework.Rectangle?(new Microsoft.Xna.Framework.Rectangle
                       (622 + (wingFrameX * 34), 637, 34, 28)),
                       DrawColor,  rotationRad, new Microsoft.Xna.Framework.Vector2(17f, 14f), PosessedEffectScale, spriteEffects, 0f);

                spriteBatch.Draw(spriteSheet, drawCenter,
                   new Microsoft.Xna.Framework.Rectangle?(new Microsoft.Xna.Framework.Rectangle
                       (626 + (bodyFrameX * 30), 665, 30, 28)),
                       DrawColor,  rotationRad, new Microsoft.Xna.Framework.Vector2(15f, 14f), PosessedEffectScale, spriteEffects, 0f);
                #endregion

                #region Sprites
                spriteBatch.Draw(spriteSheet, wingCenter,
                   new Microsoft.Xna.Framework.Rectangle?(new Microsoft.Xna.Framework.Rectangle
                       ( 222 + (wingFrameX * 34), 697, 34, 24)),
                       DrawColor,  rotationRad, new Microsoft.Xna.Framework.Vector2(17f, 12f), DrawScale, spriteEffects, 0f);

                spriteBatch.Draw(spriteSheet, drawCenter,
                    new Microsoft.Xna.Framework.Rectangle?(new Microsoft.Xna.Framework.Rectangle
                        (144 + (bodyFrameX * 30), 733, 30, 28)),
                        DrawColor,  rotationRad, new Microsoft.Xna.Framework.Vector2(15f, 14f), DrawScale, spriteEffects, 0f);
                #endregion

                #region Eye
                // SpriteEffects.None keeps the eye sprite from mirroring; eyeCenter has already
                // placed it on the correct side.
                spriteBatch.Draw(spriteSheet, eyeCenter,
                    new Microsoft.Xna.Framework.Rectangle?(new Microsoft.Xna.Framework.Rectangle
                        (756, 619, 11, 9)),
                        DrawColor,  rotationRad, new Microsoft.Xna.Framework.Vector2(5f, 4f), DrawScale,
                        Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 0f);
                #endregion
            }
            else //Dormant
            {
                #region Sprites
                spriteBatch.Draw(spriteSheet, wingCenter,
                  new Microsoft.Xna.Framework.Rectangle?(new Microsoft.Xna.Framework.Rectangle
                      (wingFrameX * 34, 647, 34, 24)),
                      DrawColor,  rotationRad, new Microsoft.Xna.Framework.Vector2(17f, 12f), DrawScale, spriteEffects, 0f);

                spriteBatch.Draw(spriteSheet, drawCenter,
                    new Microsoft.Xna.Framework.Rectangle?(new Microsoft.Xna.Framework.Rectangle
                        (264 + (bodyFrameX * 30), 733, 30, 28)),
                        DrawColor,  rotationRad, new Microsoft.Xna.Framework.Vector2(15f, 14f), DrawScale, spriteEffects, 0f);
                #endregion

                #region Eye
                spriteBatch.Draw(spriteSheet, eyeCenter,
                    new Microsoft.Xna.Framework.Rectangle?(new Microsoft.Xna.Framework.Rectangle
                        (778, 619, 11, 9)),
                        DrawColor,  rotationRad, new Microsoft.Xna.Framework.Vector2(5f, 4f), DrawScale,
                        Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 0f);
                #endregion
            }
            base.Draw(spriteBatch);
        }
    }
}
