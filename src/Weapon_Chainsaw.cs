/*
 * Swings a chainsaw: each primary shot drops three stationary 80×80 hit boxes in a line along the
 * shot direction, with damage falling off with distance, and adds rumble, camera shake and a gray
 * particle on every second shot. Update flips the arm between two sprite frames, and DrawFrontArm
 * draws that arm aimed along the engine's shot direction.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class Weapon_Chainsaw : Weapon
    {
        /// <summary>
        /// Holds each hit box only while it is being configured; it is cleared after the third, so
        /// nothing is kept between shots.
        /// </summary>
        private PlayerBullet_Chainsaw chainsawBullet = null;

        private float animTimer = 0f;
        private int armFrameX = 0;
        
        private const float FPS = 25f;
        private Vector2 shotPosition = Vector2.Zero;
        private bool spawnFXThisFrame = true;

        public Weapon_Chainsaw() : base()
        {
            this.friendlyName = "Weapons_Chainsaw_FriendlyName";
            
            this.shakeIntensity = 14f;
            this.shakeDegredation = 0.75f;
            
            this.muzzlePosition = Vector2.Zero;
            
            // Positive, so the engine counts a plain 36 ms cooldown between shots.
            this.cooldown = 36;
        }

        public override void Reset()
        {
            if (chainsawBullet != null)
            {
                chainsawBullet = null;
            }
            this.shotPosition = Vector2.Zero;
            spawnFXThisFrame = true;

            animTimer = 0f;
            armFrameX = 0;
        }
        
        public override void Fire_Primary(Vector2 shotDirection)
        {
            // Shots start at the owner's front-hand muzzle; the muzzlePosition field stays zero.
            shotPosition = Owner.MuzzlePosition_FrontHand;
            float slow = 1f;
            // When time runs slower than normal, damage drops to 70%.
            if (MIRIZOTimeEngine.TimeSpeed < 1f)
            {
                slow = 0.7f;
            }

            chainsawBullet = MIRIZOEntityEngine.MakeGenericEntity<PlayerBullet_Chainsaw>(shotPosition + (shotDirection * 80f), Vector2.Zero);
            chainsawBullet.Width = 80;
            chainsawBullet.Height = 80;
            // Damage falls with distance: at normal speed 15, 11 and 8 for the boxes at 80, 145
            // and 225 px; slowed, 10.5, 7.7 and 5.6 truncate to 10, 7 and 5.
            chainsawBullet.SetDamage((int)(slow * 5f * 3f));
            chainsawBullet.SetOwner(Owner);

            chainsawBullet = MIRIZOEntityEngine.MakeGenericEntity<PlayerBullet_Chainsaw>(shotPosition + (shotDirection * 145f), Vector2.Zero);
            chainsawBullet.Width = 80;
            chainsawBullet.Height = 80;
            chainsawBullet.SetDamage((int)(slow * 5f * 2.2f));
            chainsawBullet.SetOwner(Owner);

            chainsawBullet = MIRIZOEntityEngine.MakeGenericEntity<PlayerBullet_Chainsaw>(shotPosition + (shotDirection * 225f), Vector2.Zero);
            chainsawBullet.Width = 80;
            chainsawBullet.Height = 80;
            chainsawBullet.SetDamage((int)(slow * 5f * 1.6f));
            chainsawBullet.SetOwner(Owner);

            this.chainsawBullet = null;
            
            MIRIZORumbleEngine.RumbleController(Owner.GetControllerIndex(), 80f, 0.5f, new Vector2(0.7f, 0.7f));

            // Toggled before the check, and Reset sets it true, so the first shot after a reset
            // makes no particle and every second shot does.
            spawnFXThisFrame = !spawnFXThisFrame;
            if (spawnFXThisFrame)
            {
                MIRIZOParticleEngine.GetInstance().MakeParticle(this.shotPosition + (shotDirection * 64f),
                    MIRIZOUtility.GetRandomVector2(-15, 15),
                    -1f,
                    new Rectangle(52, 0, 26, 26),
                    null,
                    Color.Gray,
                    100,
                    5f,
                    MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)),
                    Game1.RandomNumber.Next(-5, 5),
                    3f,
                    1.01f,
                    24,
                    4,
                    true,
                    0,
                    -1,
                    false,
                    false);
            }
            
            // Shakes the camera with this weapon's intensity 14 and fade 0.75.
            base.Fire_Primary(shotDirection);
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            // Every 40 ms the arm frame alternates between 0 and 1.
            this.animTimer += elapsedTimeMilliseconds;
            if (this.animTimer >= 40f)
            {
                this.animTimer = 0f;
                this.armFrameX++;
                if (this.armFrameX > 1)
                {
                    this.armFrameX = 0;
                }
            }

            base.Update(elapsedTimeMilliseconds);
        }

        public override void DrawFrontArm(SpriteBatch spriteBatch, Vector2 frontShoulderCenter, SpriteEffects spriteEffects)
        {
            // Unflipped, the arm is turned 45° back from the shot angle and pivots near its lower
            // left corner; when flipped, the offset and pivot mirror to +45° and the right side.
            // Frame 0 or 1 picks the 52 px cell at x 352 or 404.
            if (spriteEffects == SpriteEffects.None)
            {
                spriteBatch.Draw(Owner.SpriteSheet,
                    frontShoulderCenter,
                    new Rectangle(352 + (this.armFrameX * 52), 108, 52, 52),
                    Color.White,
                    MIRIZOUtility.Vector2ToRadians(Owner.WeaponEngine.ShotDirection) - MathHelper.ToRadians(45f),
                    new Vector2(4f, 47f),
                    4f,
                    spriteEffects,
                    0f);
            }
            else
            {
                spriteBatch.Draw(Owner.SpriteSheet,
                    frontShoulderCenter,
                    new Rectangle(352 + (this.armFrameX * 52), 108, 52, 52),
                    Color.White,
                    MIRIZOUtility.Vector2ToRadians(Owner.WeaponEngine.ShotDirection) + MathHelper.ToRadians(45f),
                    new Vector2(48f, 47f),
                    4f,
                    spriteEffects,
                    0f);
            }
        }
        
        /// <summary>
        /// The back arm is not drawn for this weapon.
        /// </summary>
        public override void DrawBackArm(SpriteBatch spriteBatch, Vector2 backShoulderCenter, SpriteEffects spriteEffects)
        {
        }
    }
}
