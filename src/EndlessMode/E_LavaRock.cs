/*
 * Drives a falling lava rock enemy for endless mode whose size (small, medium or large) sets its
 * hitbox, health, fall speed, draw order, sprite and debris amount. SetParameters fixes the size
 * and rolls the spin angle and fall speed; Initialize resets the rock to small through it. Each
 * update spins the rock and kills it once it is far from the camera. Any tile contact destroys it
 * without crediting the player; only a kill flagged as by the player alerts the endless
 * environment.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II.EndlessMode
{
    public class E_LavaRock : EndlessEnemy
    {
        /// <summary>
        /// Defaults to Small, the first enum member, so the constructor's health lookup gives the
        /// small value of 6.
        /// </summary>
        RockSize rockSize;

        /// <summary>
        /// Current sprite rotation; it starts at a random whole degree and grows each update.
        /// </summary>
        float rotationRad;

        /// <summary>
        /// Per-difficulty fall speeds, picked by MIRIZODifficultyEngine.GetValue; larger rocks
        /// fall faster at every level.
        /// </summary>
        int[] _fallSpeedSmall = { 12, 13, 13, 14 };
        int[] _fallSpeedMedium = { 15, 15, 16, 17 };
        int[] _fallSpeedLarge = { 17, 17, 18, 20 };


        enum RockSize
        {
            Small,
            Medium,
            Large
        }





        public E_LavaRock()
            :base()
        {
            Width = 64;
            Height = 64;
            maxHealth = MAX_HEALTH;
            damage = 10;
            knockback = 16;

            alwaysUpdate = true;
        }



        /// <summary>
        /// Health per size: 6, 12 or 16; any other value falls through to the large case.
        /// </summary>
        int MAX_HEALTH
        {
            get
            {
                switch (rockSize)
                {
                    case RockSize.Small:
                        return 6;
                    case RockSize.Medium:
                        return 12;

                    case RockSize.Large:
                    default:
                        return 16;
                }
            }
        }
        int FALL_SPEED
        {
            get
            {
                switch (rockSize)
                {
                    case RockSize.Small:
                        return MIRIZODifficultyEngine.GetValue(_fallSpeedSmall);
                    case RockSize.Medium:
                        return MIRIZODifficultyEngine.GetValue(_fallSpeedMedium);

                    case RockSize.Large:
                    default:
                        return MIRIZODifficultyEngine.GetValue(_fallSpeedLarge);
                }
            }
        }
        public override int GetDrawOrder()
        {
            return DRAW_ORDER;
        }
        /// <summary>
        /// Square hitbox side in pixels per size: 64, 96 or 128.
        /// </summary>
        int DIMENSIONS
        {
            get
            {
                switch (rockSize)
                {
                    case RockSize.Small:
                        return 64;
                    case RockSize.Medium:
                        return 96;
                    case RockSize.Large:
                    default:
                        return 128;
                }
            }
        }
        /// <summary>
        /// Draw order value per size, falling from 200 for small to 180 for large.
        /// </summary>
        int DRAW_ORDER
        {
            get
            {
                switch (rockSize)
                {
                    case RockSize.Small:
                        return 200;
                    case RockSize.Medium:
                        return 190;
                    case RockSize.Large:
                    default:
                        return 180;
                }
            }
        }



        /// <summary>
        /// Out-of-range sizes are clamped first, so 5 becomes 2 (Large): a 128x128 hitbox, 16
        /// health, and a fall speed 0 to 2 below the difficulty value, because Next's upper bound
        /// is exclusive; a table value of 20 gives 18, 19 or 20.
        /// </summary>
        public void SetParameters(int newRockSize)
        {
            newRockSize = (int)MathHelper.Clamp(newRockSize, 0, 2);
            this.rockSize = (RockSize)newRockSize;

            Width = DIMENSIONS;
            Height = DIMENSIONS;
            maxHealth = MAX_HEALTH;
            health = MaxHealth;

            rotationRad = MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360));

            velocity.Y = FALL_SPEED - Game1.RandomNumber.Next(0, 3);
        }





        public override void Initialize()
        {
            SetParameters(0);

            base.Initialize();
        }


        public override void Update(float elapsedTimeMilliseconds)
        {
            base.Update(elapsedTimeMilliseconds);

            // One degree per update, scaled by MIRIZOTimeEngine.TimeSpeed so the spin follows
            // slow or fast time.
            rotationRad += MathHelper.ToRadians(1) * MIRIZOTimeEngine.TimeSpeed;

            // Despawns once the rock is more than twice the camera's view width from the camera
            // center; with a 1280-wide view that is 2560 pixels.
            if ((Center - Game1.Camera.Center).Length() > Game1.Camera.ViewArea.Width * 2)
            {
                alive = false;
            }
        }




        /// <summary>
        /// Scale is 2.0 to 2.9 plus the size index, so a large rock gives 4.0 to 4.9; the spawn
        /// offset grows by 16 per size step, and the source rectangle's x is 200, 260 or 320.
        /// </summary>
        void makeRockParticle(bool inBackground)
        {
            float scale = Game1.RandomNumber.Next(20, 30) * 0.1f + ((int)rockSize);
            Vector2 randomVector = MIRIZOUtility.GetRandomVector2(-70, 71);
            MIRIZOParticleEngine.GetInstance().MakeParticle(Center + randomVector * (Game1.RandomNumber.Next(4, 10) + ((int)rockSize * 16)), randomVector * Game1.RandomNumber.Next(8, 16), 2, new Rectangle(200 + Game1.RandomNumber.Next(0, 3) * 60, 638, 30, 30),
                null, new Color(192, 192, 192), 255, 0, Game1.RandomNumber.Next(0, 360), Game1.RandomNumber.Next(-8, 9), scale, 1, 4, 0, false, 0, Game1.RandomNumber.Next(100, 350), inBackground, true);
        }
        /// <summary>
        /// Plays the break sound and spawns one dust particle, then 2, 3 or 4 debris particles for
        /// small, medium or large.
        /// </summary>
        protected override void die(bool killedByPlayer = true)
        {
            MIRIZOAudioEngine.PlaySound("Crawling Core Dirt Block Break", Center, Game1.RandomNumber.Next(70, 90) * 0.01f);

            MIRIZOParticleEngine.GetInstance().MakeParticle(Center, Vector2.Zero, -0.5f, new Rectangle(52, 0, 26, 26), null, new Color(151, 106, 34), 160, 0, Game1.RandomNumber.Next(0, 360), Game1.RandomNumber.Next(-4, 5), 5f, 1.01f, 13, 6, true, 0, -1, true, false);

            for (int i = 0; i < 2 + (int)rockSize; i++)
                makeRockParticle(true);

            // Collisions pass false, so a rock that simply hits terrain does not count as a kill.
            if (killedByPlayer)
                MIRIZOEndlessModeEngine.CurrentEnvironment.Alert_KilledRespawningEnemy(EndlessEnvironment.EndlessRespawningEnemyType.Rock);

            base.die(killedByPlayer);
        }



        /// <summary>
        /// Ceiling, floor and both side collisions all destroy the rock with no player credit.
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





        /// <summary>
        /// Sprite source rectangle per size on the enemy texture.
        /// </summary>
        Rectangle DRAW_RECTANGLE
        {
            get
            {
                switch (rockSize)
                {
                    case RockSize.Small:
                        return new Rectangle(994, 218, 30, 32);
                    case RockSize.Medium:
                        return new Rectangle(954, 218, 40, 42);
                    case RockSize.Large:
                    default:
                        return new Rectangle(954, 160, 58, 58);
                }
            }
        }
        public override void Draw(SpriteBatch spriteBatch)
        {
            // The origin is the sprite's middle, so the rock spins in place around Center; at
            // scale 4 a large 58-pixel sprite is drawn 232 pixels wide, offset by FlinchVector.
            spriteBatch.Draw(MIRIZOResource.TextureEnemy, Center + FlinchVector, DRAW_RECTANGLE, Color.White, rotationRad, new Vector2(DRAW_RECTANGLE.Width / 2, DRAW_RECTANGLE.Height / 2), 4, SpriteEffects.None, 0);



            base.Draw(spriteBatch);
        }
    }
}
