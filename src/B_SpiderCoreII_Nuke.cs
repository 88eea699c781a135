/*
 * Drives a large missile for the same boss that flies on its given velocity, breaks on the room's
 * side walls into a shockwave, or leaves through the top or bottom with a rumble. The spawner sets
 * velocity before SetBossRoomDimensions, which aims the sprite from it, and calls SetParent and
 * SetReflectType after Initialize, which rebuilds the nose hitbox and clears the parent. A nose
 * hitbox ahead of the body carries the reflect colour. An accurate perfect reflect reverses the
 * missile, and a reflected missile that comes within 400 px of the parent's center hurts it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II
{
    public class B_SpiderCoreII_Nuke : Boss
    {
        #region Constants & Fields
        //CONSTANTS
        private Texture2D spriteSheet;

        //FIELDS
        private float rotationRad = 0f;

        /// <summary>
        /// Rebuilt by every Initialize and moved to hbNosePosition after each base.Update.
        /// </summary>
        private EnemyHitbox hb_nose;

        private B_SpiderCoreII parent = null;
        private bool wasReflected = false;

        private float animTimer = 0f;
        private int animFrameX = 0;
        #endregion

        #region Initialization Methods
        public B_SpiderCoreII_Nuke()
            : base()
        {
            Width = 200;
            Height = 200;

            weight = 0f;
            maxHealth = 9999;

            invincible = true;
            ignoreAllCollisions = false;
            collidesWithEntities = false;
            collidesWithTiles = false;
        }

        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/7_spiderCore");
            base.loadContent();
        }

        public override void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
        {
            base.SetBossRoomDimensions(minX, maxX, minY, maxY);

            // Rotation is taken from velocity only here and changes later only after a reflect, so
            // velocity must be set before this call.
            rotationRad = MIRIZOUtility.Vector2ToRadians(Velocity);
        }

        public void SetParent(B_SpiderCoreII parent)
        {
            this.parent = parent;
        }

        public void SetReflectType(ReflectType reflectType)
        {
            hb_nose.ReflectType = reflectType;
            if (hb_nose.ReflectType != ReflectType.Unreflectable)
            {
                // A reflectable nose is drawn fully opaque.
                hb_nose.ReflectAlpha = 255;
            }
        }

        public override void Initialize()
        {
            parent = null;
            wasReflected = false;

            rotationRad = 0f;
            extraUpdates = 0;

            hb_nose = MIRIZOEntityEngine.Make_EnemyHitbox(96, 96, this, true);
            hb_nose.ReflectType = ReflectType.Unreflectable;

            animFrameX = 0;
            // Starts above the 25 ms threshold, so the first update advances the frame and emits a
            // trail at once.
            animTimer = 999f;

            base.Initialize(); //Base Implementation
        }

        private Vector2 hbNosePosition
        {
            // (0, -32) sprite pixels times the drawing scale 4 puts the nose 128 px ahead along
            // the missile's heading; at rotationRad 0 it sits 128 px above Center.
            get { return Center + Vector2.Transform(new Vector2(0f, -32f) * 4f, Matrix.CreateRotationZ(rotationRad)); }
        }
        #endregion

        #region Update Methods
        public override void Update(float elapsedTimeMilliseconds)
        {
            // Every update runs with one extra update, whether or not the missile was reflected.
            extraUpdates = 1;

            if (wasReflected)
            {
                extraUpdates = 1;
                rotationRad += MathHelper.ToRadians(8f) * MIRIZOTimeEngine.TimeSpeed;

                #region Hit Parent?
                if (parent != null && parent.Alive)
                {
                    Vector2 dist = Center - parent.Center;
                    // Measures to the parent's center, not to its hitboxes; the method does not
                    // return here, so base.Update and the bounds check still run this update.
                    if (dist.Length() < 400f)
                    {
                        parent.Alert_HitByNuke();
                        B_SpiderCoreII_Nuke.MakeParticle_FinalExplosion(Center, false, 256);
                        alive = false;
                    }
                }
                #endregion
            }

            base.Update(elapsedTimeMilliseconds); //Base Implementation

            // Placed after base.Update so the hitbox matches this update's position.
            hb_nose.Teleport(hbNosePosition);

            #region Check Corners
            // Only the wall the missile is heading into counts. The impact point is clamped 48 px
            // inside, a shockwave is spawned there with the room bounds, and the sound plays
            // halfway between the missile and the camera.
            if ((Velocity.X < 0f && MinX < BossRoom_MinX) ||
                (Velocity.X > 0f && MaxX > BossRoom_MaxX))
            {
                center.X = MathHelper.Clamp(Center.X, BossRoom_MinX + 48, BossRoom_MaxX - 48);
                B_SpiderCoreII_NukeShockwave shockwave = MIRIZOEntityEngine.MakeGenericEntity<B_SpiderCoreII_NukeShockwave>(Center, Vector2.Zero);
                shockwave.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);

                MakeParticle_FinalExplosion(Center, false, 256);
                MIRIZOAudioEngine.PlaySound("Spider Core Missile Drop Rocks", Vector2.Lerp(Center, Game1.Camera.Center, 0.5f));
                alive = false;
            }
            else
            {
                // Leaving 1000 px beyond the top or bottom in the direction of travel makes no
                // shockwave, only sounds and a camera shake.
                if ((Velocity.Y > 0f && Center.Y > BossRoom_MaxY + 1000) ||
                    (Velocity.Y < 0f && Center.Y < BossRoom_MinY - 1000))
                {
                    MIRIZOAudioEngine.PlaySound("Spider Core Missile Drop Rocks", Vector2.Lerp(Center, Game1.Camera.Center, 0.5f));
                    MIRIZOAudioEngine.PlayCommonSound_ExplosionLarge(Vector2.Lerp(Center, Game1.Camera.Center, 0.5f));
                    Game1.Camera.Shake(160f, 0.95f);
                    alive = false;
                }
            }
            #endregion

            #region Animation
            animTimer += elapsedTimeMilliseconds;
            // Every 25 ms the frame cycles 0, 1, 2, and a fire trail spawns at a random point up
            // to 96 px to the side and 180 px behind center, rotated with the missile and moving
            // against its velocity.
            if (animTimer > 25f)
            {
                animFrameX++;
                if (animFrameX > 2)
                {
                    animFrameX = 0;
                }

                MIRIZOParticleEngine.GetInstance().Make_FireTrail(Center + Vector2.Transform(new Vector2(Game1.RandomNumber.Next(-96, 96), 180f), Matrix.CreateRotationZ(rotationRad)),
                    -Velocity,
                    false);
                animTimer = 0f;
            }
            #endregion
        }

        public void KillMe()
        {
            die(false);
        }
        #endregion

        #region Reflect Methods
        public override void WasReflected_Perfect(Vector2 reflectDirection, Player player)
        {
            // The nose loses its reflect colour before the accuracy check, so an inaccurate
            // attempt still uses up the only chance.
            hb_nose.ReflectType = ReflectType.Unreflectable;

            if (!MIRIZODifficultyEngine.IsReflectAccurate(reflectDirection, MIRIZOUtility.SafeNormalize(Velocity)))
            {
                return;
            }

            GameState_Playing.GetInstance().AddLagFrames(4);

            // Reverses the current direction at speed 30, whatever reflectDirection is.
            velocity = MIRIZOUtility.SafeNormalize(velocity) * -30f;
            wasReflected = true;
            extraUpdates = 1;
            MIRIZOAudioEngine.PlaySound("Spider Core Pink Missile Deflected", Center);

            base.WasReflected_Perfect(reflectDirection, player); //Base Implementation
        }
        #endregion

        #region Draw Methods
        /// <summary>
        /// Body and nose share the animation frame, rotation, center pivot and scale 4; the nose
        /// row moves down in 102 px steps by the hitbox's reflect texture offset and is tinted with
        /// its reflect colour.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            //Draw Body
            spriteBatch.Draw(spriteSheet,
                             Center,
                             new Rectangle(animFrameX * 66, 192, 66, 102),
                             Color.White,
                             rotationRad,
                             new Vector2(33, 51),
                             4f,
                             SpriteEffects.None,
                             0f);

            //Draw Nose
            spriteBatch.Draw(spriteSheet,
                             Center,
                             new Rectangle(animFrameX * 66, 294 + hb_nose.ReflectTextureOffset * 102, 66, 102),
                             hb_nose.ReflectColour,
                             rotationRad,
                             new Vector2(33, 51),
                             4f,
                             SpriteEffects.None,
                             0f);

            base.Draw(spriteBatch); //Base Implementation

            if (MIRIZOCheatEngine.DrawHitboxes)
            {
                hb_nose.Draw(spriteBatch);
            }
        }
        #endregion
    }
}
