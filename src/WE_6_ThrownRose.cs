/*
 * Animates a rose that flies in from a point at or below its spawn, spinning, shrinking and fading
 * in. It then drops and can be knocked upward by hits while falling fast. It settles at a random
 * height near the arena floor, rests, fades to half alpha and is removed. The sprite is drawn at
 * trashCenter rather than Center: during the fly-in trashCenter moves toward Center, and while
 * weight is set it is synced to Center after each base update. SetBossRoomDimensions places the
 * fly-in start and the landing height from Center and the room bounds, so the position must be set
 * before it is called.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics; 
namespace Bleed_II
{
    public class WE_6_ThrownRose : WorldEntity
    {
        private Texture2D texture;

        private int bossRoom_MinX;
        /// <summary>
        /// The maximum bounds stay 9999 until SetBossRoomDimensions supplies real values.
        /// </summary>
        private int bossRoom_MaxX = 9999;
        private int bossRoom_MinY;
        private int bossRoom_MaxY = 9999;

        /// <summary>
        /// Margin beyond the room that the fly-in start may lie in.
        /// </summary>
        private int ARENA_PADDING = 4 * Game1.TileSize;
        /// <summary>
        /// Drawn position of the rose, separate from the entity's Center.
        /// </summary>
        private Vector2 trashCenter = Vector2.Zero;

        private float rose_rotationDeg;
        private float rose_Scale = 8f;
        private float rose_alpha;
        /// <summary>
        /// Y where the rose comes to rest.
        /// </summary>
        private float rose_maxY;
                                        
        private int attackPhase;
        /// <summary>
        /// Counts down in phase 0 and up in the resting phases.
        /// </summary>
        private float attackTimer;
        private SpriteEffects spriteEffects;

        public WE_6_ThrownRose()
        {
            Width = 80;
            Height = 80;

            // Weight stays 0 except during the falling phase, which sets 1.5.
            weight = 0;

            reflectType = ReflectType.Unreflectable;
            alwaysUpdate = true;

            blocksPlayer = false;

            ignoreAllCollisions = true;
            collidesWithEntities = false;
            collidesWithTiles = false;
        }

        public override int GetDrawOrder()
        {
            return 150;
        }

        protected override void loadContent()
        {
            texture = Game1.Instance.Content.Load<Texture2D>("Sprites/Levels/6_arena_entities");

            base.loadContent();
        }

        public int BossRoom_MinX
        {
            get
            {
                return bossRoom_MinX;
            }
        }

        public int BossRoom_MaxX
        {
            get
            {
                return bossRoom_MaxX;
            }
        }

        public int BossRoom_MinY
        {
            get
            {
                return bossRoom_MinY;
            }
        }

        public int BossRoom_MaxY
        {
            get
            {
                return bossRoom_MaxY;
            }
        }

        public int BossRoom_CenterX
        {
            get
            {
                return (int)MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.5f);
            }
        }

        public int BossRoom_CenterY
        {
            get
            {
                return (int)MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.5f);
            }
        }

        public int BossRoom_Width
        {
            get
            {
                return BossRoom_MaxX - BossRoom_MinX;
            }
        }

        public int BossRoom_Height
        {
            get
            {
                return BossRoom_MaxY - BossRoom_MinY;
            }
        }

        public void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
        {
            bossRoom_MinX = minX;
            bossRoom_MaxX = maxX;
            bossRoom_MinY = minY;
            bossRoom_MaxY = maxY;

            // The direction's Y is made non-negative, so the start lies at or below Center on
            // screen, where Y grows downward. The distance is 1.25 times the larger room side: an
            // 800×600 room gives 1000, and the point is then clamped to the room plus
            // ARENA_PADDING.
            Vector2 trashDir = MIRIZOUtility.GetRandomVector2(150, 230);
            if (trashDir.Y < 0)
            {
                trashDir.Y *= -1;
            }

            float dist = Math.Max(BossRoom_Width, BossRoom_Height) * 1.25f;

            trashCenter = Center + (trashDir * dist);
            trashCenter.X = MathHelper.Clamp(trashCenter.X, 
                BossRoom_MinX - ARENA_PADDING, BossRoom_MaxX + ARENA_PADDING);
            trashCenter.Y = MathHelper.Clamp(trashCenter.Y,
                BossRoom_MinY - ARENA_PADDING, BossRoom_MaxY + ARENA_PADDING);

            // Rest height is 32 to 63 px above the floor, since Random.Next excludes its upper
            // bound.
            rose_maxY = BossRoom_MaxY - Game1.RandomNumber.Next(32, 64);
        }

        public void ThrowImmediately()
        {
            // Replaces the starting delay of 100 to 600 ms with 50 to 150 ms; it only matters
            // while phase 0 is counting down.
            attackTimer = Game1.RandomNumber.Next(50, 150);
        }

        public override void Initialize()
        {
            ignoreAllCollisions = true;
            collidesWithTiles = false;
            collidesWithEntities = false;
            weight = 0;

            // Initialize replaces the field default of 8 with 20, the fly-in starting size.
            rose_Scale = 20f;
            rose_rotationDeg = Game1.RandomNumber.Next(0, 360);
            rose_alpha = 0f;

            spriteEffects = SpriteEffects.None;

            attackPhase = 0;
            attackTimer = Game1.RandomNumber.Next(100, 600);

            base.Initialize();
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            // Reset every frame, so collisions are on only for frames in which phase 3 enables
            // them.
            ignoreAllCollisions = true;
            collidesWithEntities = false;

            if (attackPhase == 0)
            {
                attackTimer -= elapsedTimeMilliseconds;
                if (attackTimer <= 0)
                {
                    attackPhase++;
                    attackTimer = 0;
                }
            }
            else if (attackPhase == 1)
            {
                int moveSpeed = 40;
                trashCenter += (MIRIZOUtility.NormalizedVectorFacingTarget(trashCenter, Center) * moveSpeed) * MIRIZOTimeEngine.TimeSpeed;

                // Arrival is within 1.25 steps, 50 px at TimeSpeed 1. The throw velocity is the
                // unit direction times 20 with X clamped to ±6, and trashCenter snaps to Center.
                if ((trashCenter - Center).Length() <= moveSpeed * 1.25f * MIRIZOTimeEngine.TimeSpeed)
                {
                    Velocity = MIRIZOUtility.NormalizedVectorFacingTarget(trashCenter, Center) * 20;
                    velocity.X = MathHelper.Clamp(velocity.X, -6, 6);
                    trashCenter = Center;

                    attackTimer = 0;
                    attackPhase++;
                }

                rose_rotationDeg -= 2.5f * MIRIZOTimeEngine.TimeSpeed;

                // Each frame at TimeSpeed 1 multiplies scale by 0.925. From 20 it falls to 4.01
                // after about 21 frames, then snaps to 4.
                if (rose_Scale > 4f)
                {
                    rose_Scale += ((rose_Scale * 0.925f) - rose_Scale) * MIRIZOTimeEngine.TimeSpeed;
                    if (rose_Scale <= 4.01f)
                    {
                        rose_Scale = 4;
                    }
                }

                // Alpha rises 16 per frame and reaches 255 after 16 frames.
                if (rose_alpha < 255)
                {
                    rose_alpha += 16 * MIRIZOTimeEngine.TimeSpeed;
                    if (rose_alpha >= 255)
                    {
                        rose_alpha = 255;
                    }
                }
            }
            else if (attackPhase == 2)
            {
                // Forces the final size and alpha, because arrival can come before the shrink or
                // fade has finished.
                rose_Scale = 4;
                rose_alpha = 255;

                attackPhase++;
                attackTimer = 0;
            }
            else if (attackPhase == 3)
            {
                // Collisions are on only while falling at 6 or faster below the room top, the same
                // test wasHit applies.
                if (Velocity.Y >= 6 && Center.Y > BossRoom_MinY)
                {
                    ignoreAllCollisions = false;
                }

                weight = 1.5f;
                rose_rotationDeg += 5f * MIRIZOTimeEngine.TimeSpeed;
                // Horizontal speed eases 5% toward zero per frame.
                velocity.X = MathHelper.Lerp(Velocity.X, 0, 0.05f * MIRIZOTimeEngine.TimeSpeed);

                // The rose lands only when more than one tile inside the side bounds and past
                // rose_maxY. Near the sides it keeps falling and is removed 1024 px below the
                // floor.
                if (Center.X > BossRoom_MinX + Game1.TileSize &&
                    Center.X < BossRoom_MaxX - Game1.TileSize &&
                    Center.Y > rose_maxY)
                {
                    Velocity = Vector2.Zero;
                    weight = 0;
                    center.Y = rose_maxY;

                    // A rotation of −200 gives |−200 % 360| = 200, inside 90..270, so the flip is
                    // toggled; the new rotation is −5.0 to 4.9 degrees.
                    float val = Math.Abs(rose_rotationDeg % 360);
                    if (val > 90 && val < 270)
                    {
                        if (spriteEffects == SpriteEffects.None)
                        {
                            spriteEffects = SpriteEffects.FlipHorizontally;
                        }
                        else
                        {
                            spriteEffects = SpriteEffects.None;
                        }
                    }
                    rose_rotationDeg = Game1.RandomNumber.Next(-50, 50) * 0.1f;

                    attackPhase++;
                    attackTimer = 0;
                }
                else
                {
                    if (Center.Y > BossRoom_MaxY + 1024)
                    {
                        alive = false;
                    }
                }
            }
            else if (attackPhase == 4)
            {
                // Phases 4 and 5 pin the rose in place for 2500 ms each, the second at half alpha,
                // about 5 s of rest in all.
                Velocity = Vector2.Zero;
                weight = 0;
                center.Y = rose_maxY;

                int fullDelay = 2500;
                attackTimer += elapsedTimeMilliseconds;
                if (attackTimer >= fullDelay)
                {
                    attackPhase++;
                    attackTimer = 0;
                }
            }
            else
            {
                Velocity = Vector2.Zero;
                weight = 0;
                center.Y = rose_maxY;
                rose_alpha = 128;

                int fullDelay = 2500;
                attackTimer += elapsedTimeMilliseconds;
                if (attackTimer >= fullDelay)
                {
                    alive = false;
                }
            }

            base.Update(elapsedTimeMilliseconds);

            // Once weight is set, the drawn position follows the physics position after each base
            // update.
            if (weight > 0)
            {
                trashCenter = Center;
            }
        }

        protected override void wasHit(int damageAmount, int weaponCode, Vector2 bulletDirection)
        {
            // Hits count only under the same falling test that enables collisions in phase 3.
            if (attackPhase != 3 || Velocity.Y < 6 || Center.Y < BossRoom_MinY)
            {
                return;
            }

            // Launches upward at 12 to 29 and sideways at 4 to 12, taking its side from the
            // bullet's X direction.
            velocity.Y = -Game1.RandomNumber.Next(12, 30);
            velocity.X = Game1.RandomNumber.Next(4, 13);
            if (bulletDirection.X < 0)
            {
                velocity.X *= -1;
            }

            base.wasHit(damageAmount, weaponCode, bulletDirection);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // The 48×32 source cell at (224, 0) is rotated and scaled about its center; the float
            // alpha is truncated to a byte for the color.
            spriteBatch.Draw(texture, trashCenter, new Rectangle(224, 0, 48, 32),
                new Color(255, 255, 255, (int)(byte)rose_alpha),
                MathHelper.ToRadians(rose_rotationDeg),
                new Vector2(24, 16), rose_Scale,
                spriteEffects, 0f);

            base.Draw(spriteBatch);
        }

    }
}
