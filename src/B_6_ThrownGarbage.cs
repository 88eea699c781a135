/*
 * Runs one thrown piece of trash as a fixed sequence of steps. It waits a random time, then shows
 * an aiming reticule that spins, shrinks and fades in at this entity's Center. The trash then
 * flies in from a start point outside the room, and a single impact frame gives it a random
 * velocity before it falls and fades. attackPhase steps from 0 upward inside Update, and
 * attackTimer times only phases 0 and 1. SetBossRoomDimensions picks the start point, MarkFriendly
 * makes the impact spawn an E_Valentine_ShieldBreaker instead of enabling collisions, and Draw
 * renders both sprites from one texture.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Linq;

namespace Bleed_II {
    public class B_6_ThrownGarbage : Boss {
        /// <summary>
        /// Four tiles of margin that the trash start point may sit outside the room bounds after
        /// clamping.
        /// </summary>
        private int ARENA_PADDING = 4 * Game1.TileSize;

        private Texture2D texture;
        private bool isFriendly;

        private int reticule_animFrameX;
        private float reticule_targetRotationDeg;
        private float reticule_rotationDeg;
        /// <summary>
        /// Where the trash is drawn: it starts outside the room, flies to Center in phase 2, and is
        /// pinned to Center once weight is nonzero.
        /// </summary>
        private Vector2 trashCenter = Vector2.Zero;
        private float reticule_alpha;
        private float reticule_animTimer;
        private float reticule_targetScale = 4f;
        private float reticule_scale = 4f;

        /// <summary>
        /// Trash variant 0, 1 or 2. It picks the sprite column, the impact sound, and the value
        /// handed to the friendly spawn.
        /// </summary>
        private int trash_X;
        private float trash_rotationDeg;
        private float trash_alpha;
        private float trash_Scale = 8f;

        /// <summary>
        /// 0 is waiting, 1 aiming, 2 trash in flight, 3 the one-frame impact, and anything higher
        /// falling and fading.
        /// </summary>
        private int attackPhase;
        private float attackTimer;

        private int friendlyOffset;

        public B_6_ThrownGarbage() : base() {
            this.Width = 56;
            this.Height = 56;
            this.weight = 0;
            this.reflectType = ReflectType.Unreflectable;
            this.maxHealth = 25;
            this.invincible = true;
            this.alwaysUpdate = true;
            // Collisions start off; only hostile trash turns them on at impact, for a few frames.
            this.ignoreAllCollisions = true;
            this.collidesWithEntities = false;
            this.collidesWithTiles = false;
        }

        public override int GetDrawOrder() {
            return 450;
        }

        protected override void loadContent() {
            this.texture = Game1.Instance.Content.Load<Texture2D>("Sprites/Levels/6_arena_entities");
            base.loadContent();
        }

        public override void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY) {
            base.SetBossRoomDimensions(minX, maxX, minY, maxY);

            // Y is made non-negative, and the vector is scaled by 1.25 times the larger room side
            // (a 2000 by 1200 room gives 2500). The result is clamped to the room bounds widened
            // by ARENA_PADDING. It is measured from Center, so the entity must already be placed.
            Vector2 trashDistanceVector = MIRIZOUtility.GetRandomVector2(150, 230);
            if (trashDistanceVector.Y < 0) {
                trashDistanceVector.Y *= -1;
            }
            float trashMultiplier = Math.Max(BossRoom_Width, BossRoom_Height) * 1.25f;

            // Initialize never touches this private field, so the start point kept here survives
            // whichever of the two methods runs first.
            this.trashCenter = this.Center + (trashDistanceVector * trashMultiplier);
            this.trashCenter.X = MathHelper.Clamp(this.trashCenter.X, (this.BossRoom_MinX - ARENA_PADDING), (this.BossRoom_MaxX + ARENA_PADDING));
            this.trashCenter.Y = MathHelper.Clamp(this.trashCenter.Y, (this.BossRoom_MinY - ARENA_PADDING), (this.BossRoom_MaxY + ARENA_PADDING));
        }

        /// <summary>
        /// Initialize resets isFriendly to false, so this only takes effect when called after
        /// Initialize.
        /// </summary>
        public void MarkFriendly() {
            this.isFriendly = true;
        }

        public override void Initialize() {
            this.ignoreAllCollisions = true;
            this.collidesWithTiles = false;
            this.weight = 0;
            this.isFriendly = false;

            this.reticule_targetRotationDeg = Game1.RandomNumber.Next(0, 360);
            // The reticule starts 180 degrees short of its target and gains 8 degrees per frame,
            // so it lines up in about 23 frames at TimeSpeed 1.
            this.reticule_rotationDeg = this.reticule_targetRotationDeg - 180;
            this.reticule_targetScale = 6f;
            this.reticule_scale = 12f;
            this.reticule_alpha = 0f;

            // Next excludes its upper bound, so this yields 0, 1 or 2.
            this.trash_X = Game1.RandomNumber.Next(0, 3);
            this.trash_Scale = 20f;
            this.trash_rotationDeg = Game1.RandomNumber.Next(0, 360);
            this.trash_alpha = 0;

            this.attackPhase = 0;
            // The first wait is 100 to 599 ms.
            this.attackTimer = Game1.RandomNumber.Next(100, 600);
            
            base.Initialize();
        }

        public override void Update(float elapsedTimeMilliseconds) {
            this.reticule_animTimer += elapsedTimeMilliseconds;
            // The reticule flips between frames 0 and 1 each time more than 125 ms have built up,
            // whatever the phase.
            if (this.reticule_animTimer > 125f) {
                this.reticule_animTimer = 0f;
                this.reticule_animFrameX++;
                if (this.reticule_animFrameX > 1) {
                    this.reticule_animFrameX = 0;
                }
            }

            if (this.attackPhase == 0) {
                this.attackTimer -= elapsedTimeMilliseconds;
                if (this.attackTimer <= 0f) {
                    MIRIZOAudioEngine.PlaySound("Valentine Aim Locked", this.Center);
                    this.attackPhase++;
                    // Aiming lasts as long as the difficulty value gives, or a fixed 1000 ms for
                    // friendly trash.
                    this.attackTimer = MIRIZODifficultyEngine.GetValue(B_ValentineBase._tauntGarbageThrowWarning);

                    if (this.isFriendly) {
                        this.attackTimer = 1000;
                    }
                }
            } else if (this.attackPhase == 1) {
                if (this.reticule_rotationDeg < this.reticule_targetRotationDeg) {
                    this.reticule_rotationDeg += 8 * MIRIZOTimeEngine.TimeSpeed;
                    if (this.reticule_rotationDeg >= this.reticule_targetRotationDeg) {
                        this.reticule_rotationDeg = this.reticule_targetRotationDeg;
                    }
                }

                if (this.reticule_scale > this.reticule_targetScale) {
                    // The scale loses 3.25% per frame: 12 becomes 11.61 after one frame and
                    // reaches the target 6 after about 21 frames. The snap at 6.01 ends the
                    // geometric approach, which would otherwise never land exactly.
                    this.reticule_scale += ((this.reticule_scale * 0.9675f) - this.reticule_scale) * MIRIZOTimeEngine.TimeSpeed;
                    if (this.reticule_scale <= this.reticule_targetScale + 0.01f) {
                        this.reticule_scale = this.reticule_targetScale;
                    }
                }

                if (this.reticule_alpha < 255) {
                    // Alpha gains 6 per frame, so it is opaque after 43 frames.
                    this.reticule_alpha += 6f * MIRIZOTimeEngine.TimeSpeed;
                    if (this.reticule_alpha >= 255) {
                        this.reticule_alpha = 255f;
                    }
                }
                
                this.attackTimer -= elapsedTimeMilliseconds;
                // The timer alone ends aiming; rotation and scale keep whatever they reached, and
                // only alpha is forced full.
                if (this.attackTimer <= 0f) {
                    MIRIZOAudioEngine.PlaySound("Valentine Crowd Throw Something", this.Center);
                    
                    this.reticule_alpha = 255f;
                    this.attackTimer = 0f;
                    this.attackPhase++;
                }
            } else if (this.attackPhase == 2) {
                int trashSpeed = 40;
                // The trash moves 40 per frame straight at Center. Within 1.25 steps (50 at
                // TimeSpeed 1) it snaps onto Center instead of stepping past, and the next frame
                // is the impact.
                this.trashCenter += (MIRIZOUtility.NormalizedVectorFacingTarget(trashCenter, Center) * trashSpeed * MIRIZOTimeEngine.TimeSpeed);
                Vector2 trashDistance = this.trashCenter - this.Center;
                if (trashDistance.Length() <= (trashSpeed * 1.25f * MIRIZOTimeEngine.TimeSpeed)) {
                    this.trashCenter = this.Center;
                    this.attackTimer = 0f;
                    this.attackPhase++;
                }
                
                this.trash_rotationDeg -= 2.5f * MIRIZOTimeEngine.TimeSpeed;  
                if (this.trash_Scale > 4f) {
                    // 7.5% per frame takes the scale from 20 to 4 in about 21 frames. Meanwhile
                    // trash alpha is full after 16 frames and the reticule fades at 8 per frame.
                    this.trash_Scale += ((this.trash_Scale * 0.925f) - this.trash_Scale) * MIRIZOTimeEngine.TimeSpeed;
                    if (this.trash_Scale <= 4.01f) {
                        this.trash_Scale = 4f;
                    }
                }
                if (this.trash_alpha < 255) {
                    this.trash_alpha += 16f * MIRIZOTimeEngine.TimeSpeed;
                    if (this.trash_alpha >= 255) {
                        this.trash_alpha = 255f;
                    }
                }

                if (this.reticule_alpha > 0) {
                    this.reticule_alpha -= 8f * MIRIZOTimeEngine.TimeSpeed;
                    if (this.reticule_alpha <= 0) {
                        this.reticule_alpha = 0f;
                    }
                }
            } else if (this.attackPhase == 3) {
                // throw garbage
                this.trash_Scale = 4f;
                // The impact lasts one frame: it forces the final look, sets a random velocity
                // scaled by 12 to 23, and shakes the camera.
                this.trash_alpha = 255f;
                this.reticule_alpha = 0f;
                this.Velocity = MIRIZOUtility.GetRandomVector2(-35, 35) * Game1.RandomNumber.Next(12, 24);
                Game1.Camera.Shake(16, 0.85f);

                // Friendly trash hands its variant to a new ShieldBreaker at Center and keeps
                // collisions off.
                if (isFriendly) {
                    MIRIZOEntityEngine.MakeGenericEntity<E_Valentine_ShieldBreaker>(Center, Vector2.Zero).SetTrash(trash_X);
                } else {
                    if (trash_X == 0) {
                        MIRIZOAudioEngine.PlaySound("Valentine Tomato bounce not hitting", Center);
                    } else if (trash_X == 1) {
                        MIRIZOAudioEngine.PlaySound("Valentine Cans bouncing not hitting", Center);
                    } else {
                        MIRIZOAudioEngine.PlaySound("Valentine Fish Can Tomato Hit", Center);
                    }
                    
                    this.ignoreAllCollisions = false;
                }

                this.attackPhase++;
                this.attackTimer = 0f;
            } else {
                // From here weight is nonzero, so after base.Update the trash sprite is drawn at
                // Center.
                this.weight = 1.5f;
                this.trash_rotationDeg += 5f * MIRIZOTimeEngine.TimeSpeed;

                if (this.Center.Y > this.BossRoom_MaxY + 1024) {
                    this.alive = false;
                }

                // Alpha falls 7 per frame. After 5 frames it is 220, below 224, which turns
                // collisions off again; after 37 frames it reaches 0.
                this.trash_alpha -= 7f * MIRIZOTimeEngine.TimeSpeed;
                if (this.trash_alpha <= 0f) {
                    this.trash_alpha = 0f;
                    this.alive = false;
                }

                if (this.trash_alpha < 224) {
                    this.ignoreAllCollisions = true;
                }
            }

            base.Update(elapsedTimeMilliseconds);
            
            if (this.weight > 0) {
                this.trashCenter = this.Center;
            }
        }

        /// <summary>
        /// Ceiling and wall contacts replace the base handlers with nothing; only floor contact
        /// calls die.
        /// </summary>
        protected override void onTileCollision_Ceiling(Vector2 adjVector, int tileNumber) {
        }

        protected override void onTileCollision_LeftSide(Vector2 adjVector, int tileNumber) {
        }

        protected override void onTileCollision_RightSide(Vector2 adjVector, int tileNumber) {
        }

        protected override void onTileCollision_Floor(Vector2 adjVector, int tileNumber) {
            base.onTileCollision_Floor(adjVector, tileNumber);
            this.die(false);
        }

        protected override void die(bool killedByPlayer = true) {
            // alive is cleared before the two small explosions, which are thrown with mirrored
            // random ranges.
            this.alive = false;

            MIRIZOParticleEngine.GetInstance().Make_SmallExplosion(this.Center, MIRIZOUtility.GetRandomVector2(-120, -60) * 4, false);
            MIRIZOParticleEngine.GetInstance().Make_SmallExplosion(this.Center, MIRIZOUtility.GetRandomVector2(60, 120) * 4, false);

            base.die(killedByPlayer);
        }

        public override void Draw(SpriteBatch spriteBatch) {
            if (this.isFriendly) {
                // Reticule frames sit at x 0 and 32 for hostile trash and at 64 and 96 for
                // friendly trash. Both draws use 32-pixel cells with origin (16,16), so each
                // sprite turns and scales about its centre.
                this.friendlyOffset = 64;
            } else {
                this.friendlyOffset = 0;
            }
            spriteBatch.Draw(this.texture,
                this.Center,
                new Rectangle(this.friendlyOffset + this.reticule_animFrameX * 32, 0, 32, 32),
                new Color(255, 255, 255, (int)this.reticule_alpha),
                MathHelper.ToRadians(this.reticule_rotationDeg),
                new Vector2(16, 16),
                this.reticule_scale, SpriteEffects.None, 0f);

            // Trash variants 0, 1 and 2 read columns at x 128, 160 and 192.
            spriteBatch.Draw(this.texture,
                this.trashCenter,
                new Rectangle(128 + trash_X * 32, 0, 32, 32),
                new Color(255, 255, 255, (int)this.trash_alpha),
                MathHelper.ToRadians(this.trash_rotationDeg),
                new Vector2(16, 16),
                this.trash_Scale, SpriteEffects.None, 0f);

            base.Draw(spriteBatch);
        }
    }
}
