/*
 * Drives a homing missile: each update it turns its heading a limited amount toward the player,
 * derives its velocity from that heading, and leaves a flame trail. Until its heading first comes
 * within 12 degrees of the player it turns at a difficulty-based rate; after that it locks on and
 * turns 0.5 degrees per update. Health, damage, turn rate and speed come from the difficulty
 * engine through values held by B_RoboWhiteCore. It explodes after four seconds or on touching a
 * tile, and KillMe removes it with a plainer explosion.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class E_RoboWhite_Missile : Enemy
    {
        Texture2D spriteSheet;

        /// <summary>
        /// Heading in degrees; 0 points up and the value rises clockwise on screen.
        /// </summary>
        float rotation_deg;
        /// <summary>
        /// Set once the heading first gets within 12 degrees of the player; only Initialize clears
        /// it.
        /// </summary>
        bool lockedOn;
        float lifeTimer;
        const int LIFE_TIME = 4000;

        float particleTimer;

        float animTimer;
        int animFrameX;


        public E_RoboWhite_Missile()
            : base()
        {
            Width = 56;
            Height = 56;
            weight = 0f;
            maxHealth = MIRIZODifficultyEngine.GetValue(B_RoboWhiteCore._missileHealth);
            damage = MIRIZODifficultyEngine.GetValue(B_RoboWhiteCore._missileDamage);
            knockback = 10;
            alwaysUpdate = true;
            blocksBigShots = false;
            collidesWithEntities = false;
            collidesWithTiles = true;
        }

        public override int GetDrawOrder()
        {
            return 210;
        }

        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/4_roboWhite");
            base.loadContent();
        }

        public override void Initialize()
        {
            // Read again here so each Initialize takes the current difficulty values.
            maxHealth = MIRIZODifficultyEngine.GetValue(B_RoboWhiteCore._missileHealth);
            damage = MIRIZODifficultyEngine.GetValue(B_RoboWhiteCore._missileDamage);
            lockedOn = false;
            lifeTimer = 0;

            base.Initialize();
        }

        private float vector2ToDegrees_Special(Vector2 input)
        {
            // Angle of the vector from the player to the missile, shifted by 180 and made
            // non-negative so it can be compared with Rotation_Deg.
            return Math.Abs(MathHelper.ToDegrees(MIRIZOUtility.Vector2ToRadians(input)) + 180);
        } 

        public float Rotation_Deg
        {
            get
            {
                return rotation_deg;
            }
            set
            {
                rotation_deg = value;

                if (rotation_deg < 0)
                    rotation_deg += 360;

                if (rotation_deg > 360)
                    rotation_deg -= 360;
            }
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            float ourself = Rotation_Deg;
            float playah = vector2ToDegrees_Special(Center - PlayerTarget.Center);
            // A raw difference without wrapping; the sign test below uses it to pick the shorter
            // way round.
            float diff = Math.Abs(ourself - playah);

            float rotateAmount = 0;


            if (!lockedOn)
            {
                rotateAmount = MIRIZODifficultyEngine.GetValue(B_RoboWhiteCore._missileTurnSpeed) * 0.1f * MIRIZOTimeEngine.TimeSpeed;
            }
            else
            {
                rotateAmount = 0.5f * MIRIZOTimeEngine.TimeSpeed;
            }


            // The update that locks on does not rotate.
            if (!lockedOn && diff < 12)
            {
                lockedOn = true;
            }
            else
            {
                //--going the opposite way, change directions-------
                if ((diff > 180 && ourself < playah) || (diff < 180 && ourself > playah))
                {
                    rotateAmount *= -1;
                }

                Rotation_Deg += rotateAmount;
            }

            // Rotating (0, -1) by the heading gives the direction, so 90 degrees yields (1, 0) and
            // the missile moves right; it is rescaled to the difficulty move speed every update.
            Velocity = MIRIZOUtility.SafeNormalize(
                        Vector2.Transform(new Vector2(0, -1), 
                            Matrix.CreateRotationZ(MathHelper.ToRadians(Rotation_Deg)))) * MIRIZODifficultyEngine.GetValue(B_RoboWhiteCore._missileMoveSpeed);

            //----self-destruct after four seconds------
            lifeTimer += elapsedTimeMilliseconds;
            // A timeout death uses die's default killedByPlayer, so the explosion receives false,
            // whereas a tile hit passes true.
            if (lifeTimer >= LIFE_TIME)
            {
                die();
            }


            //visual updates----
            animTimer += elapsedTimeMilliseconds;
            // Cycles frames 0 to 2, stepping once more than 41 ms have passed.
            if (animTimer > 41f)
            {
                animTimer = 0;
                animFrameX++;
                if (animFrameX > 2)
                    animFrameX = 0;
            }

            //----production final rocket fire----
            particleTimer += elapsedTimeMilliseconds;

            // Every 62 ms drops a stationary flame 50 pixels behind the missile, along its
            // direction of travel.
            if (particleTimer >= 62f)
            {
                particleTimer = 0;

                MIRIZOParticleEngine.GetInstance().MakeParticle(
                    Center - MIRIZOUtility.SafeNormalize(Velocity) * 50f, 
                    Vector2.Zero, 
                    0, 
                    new Rectangle(260, 120, 18, 18),
                    null,
                    Color.White,
                    255,// initialTransparency,
                    0,
                    0,
                    0,
                    4,
                    1,
                    32,// numFramesAlive,
                    3,
                    true,
                    0,
                    -1,
                    true,
                    false
                 );
            }

            base.Update(elapsedTimeMilliseconds);
        }

        /// <summary>
        /// Contact with any tile destroys the missile with killedByPlayer false.
        /// </summary>
        protected override void onTileCollision_Ceiling(Vector2 adjVector, int tileNumber)
        {
            die(false);
        }

        protected override void onTileCollision_Floor(Vector2 adjVector, int tileNumber)
        {
            die(false);
        }

        protected override void onTileCollision_LeftSide(Vector2 adjVector, int tileNumber)
        {
            die(false);
        }

        protected override void onTileCollision_RightSide(Vector2 adjVector, int tileNumber)
        {
            die(false);
        }

        protected override void die(bool killedByPlayer = true)
        {
            MakeMissileExplosion(Center, !killedByPlayer);
            alive = false;
        }

        /// <summary>
        /// Ends the missile with a plain explosion and skips MakeMissileExplosion.
        /// </summary>
        public void KillMe()
        {
            MIRIZOParticleEngine.GetInstance().Make_Explosion(
                        Center,
                        3,
                        4f,
                        false
                        );

            alive = false;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // The sprite's rotation follows Velocity rather than Rotation_Deg; frames sit at x
            // 330, 356 and 382 on the sheet, drawn at 4x about the centre of the 26 by 30 cell.
            spriteBatch.Draw(
                spriteSheet,
                Center + FlinchVector,
                new Rectangle(330 + (26 * animFrameX), 140, 26, 30),
                Color.White,
                MIRIZOUtility.Vector2ToRadians(Velocity),
                new Vector2(13f, 15f),
                4f,
                SpriteEffects.None,
                0f
            );

            base.Draw(spriteBatch);
        }
    }
}
