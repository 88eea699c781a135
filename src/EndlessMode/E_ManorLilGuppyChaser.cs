/*
 * Flying enemy that circles a chosen player: each frame it re-centres on that player, steers
 * toward a point four tiles away at a stored angle, and picks a new angle once it gets close. Its
 * velocity eases toward that point instead of snapping to it. Stalled wall and ceiling hits push
 * it sideways. It expires after eight seconds, or is dropped when it strays from the camera.
 * SetParameters sets the colour and the player to follow, and Update advances the frame counters
 * that Draw uses to layer the wings, body, eyes and a tinted overlay.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II.EndlessMode
{
    public class E_ManorLilGuppyChaser : EndlessEnemy
    {
        #region /***** Variable Declarations *****/
        /// <summary>
        /// Base speeds per difficulty level; Initialize adds a random 0 to 3, so a level giving 12
        /// yields 12 to 15.
        /// </summary>
        private int[] _moveSpeed= { 10, 11, 12, 14 };
        private int moveSpeed = 14;


        private Vector2 centerPoint = Vector2.Zero;
        private int targetCenterRotDeg;
        private int TargetCenterRotDeg
        {
            get { return targetCenterRotDeg; }
            set 
            { 
                targetCenterRotDeg = value;
                // Only one correction is applied, which is enough because getNewTargetPosition
                // adds at most 240 to a value no larger than 360.
                if (targetCenterRotDeg > 360) { targetCenterRotDeg -= 360; }
                if (targetCenterRotDeg < 0) { targetCenterRotDeg += 360; }
            }
        }
        private Vector2 targetPosition
        {
            // Rotates a vector pointing four tiles straight up by the current angle, so the target
            // is a point on a four-tile circle around centerPoint.
            get { return centerPoint + Vector2.Transform(new Vector2(0, -Game1.TileSize * 4), Matrix.CreateRotationZ(MathHelper.ToRadians(TargetCenterRotDeg))); }
        }

        private float lifeTimer;
        private int LIFE_TIME { get { return 8000; } } //8 seconds
        #endregion

        #region /***** Construction *****/
        public E_ManorLilGuppyChaser()
            : base()
        {
            base.Width = 64;
            base.Height = 64;

            base.alwaysUpdate = true;

            base.maxHealth = 8;
            base.damage = 10;
            base.knockback = 10;
        }
        public override int GetDrawOrder()
        {
           return 544;
        }
        #endregion

        #region /***** Logic *****/
        private void getNewTargetPosition()
        {
            // A 120 to 240 degree jump always sends the target to a point across the circle, so
            // the guppy crosses past the player instead of drifting around the edge.
            TargetCenterRotDeg += Game1.RandomNumber.Next(120, 240);
        }

        private int textureOffset
        {
            get
            {
                // Yellow guppies read their sprites from the second block of frames in the
                // texture.
                if (guppyColour == ReflectType.Yellow) return 1;
                else return 0;
            }
            
        }


        #region /***** Private Variables - Initialization and SetParameters *****/
        ReflectType guppyColour;
        bool isFacingRight;
        #endregion
        public override void Initialize()
        {
            guppyColour = ReflectType.Purple;
            isFacingRight = false;

            lifeTimer = 0;

            centerPoint = Vector2.Zero;
            getNewTargetPosition();
            TargetCenterRotDeg = 0;
            // Speed is chosen once here and stays fixed for this guppy's life.
            moveSpeed = MIRIZODifficultyEngine.GetValue(_moveSpeed);
            moveSpeed += Game1.RandomNumber.Next(0, 4);

            base.Initialize();
        }
        public void SetParameters(ReflectType guppyColour)
        {
            this.guppyColour = guppyColour;
            // Follows a player whose reflect type matches the guppy's colour, then rolls the first
            // orbit angle from zero.
            GetNewPlayerTarget_MatchingReflectType(guppyColour);
            getNewTargetPosition();
        }
        #endregion

        #region /***** Update *****/
        public override void Update(float elapsedTimeMilliseconds)
        {
            // Refreshed before targetPosition is read, so the orbit point follows the player's
            // current position.
            centerPoint = PlayerTarget.Center;

            Vector2 towardTarget = Center - targetPosition;
            // Counts as reached within two frames of travel, for example 24 pixels at speed 12 and
            // normal time speed.
            if (towardTarget.Length() < moveSpeed * 2 * MIRIZOTimeEngine.TimeSpeed)
            { getNewTargetPosition(); }


            // Each frame moves 3.5 percent of the way toward the desired velocity; vertical speed
            // is capped at 70 percent, so speed 12 allows 12 across but only 8.4 up or down.
            Velocity = Vector2.Lerp(Velocity, MIRIZOUtility.NormalizedVectorFacingTarget(Center, targetPosition) * new Vector2(moveSpeed, moveSpeed*0.7f), 0.035f * MIRIZOTimeEngine.TimeSpeed);
            
            base.Update(elapsedTimeMilliseconds);

            lifeTimer += elapsedTimeMilliseconds;
            // A timeout death does not count as killed by the player, so it fires no death bullets
            // and sends no kill alert.
            if (lifeTimer > LIFE_TIME) { die(false); }

            Vector2 cameraAway = Center - Game1.Camera.Center;
            // Setting alive directly removes the guppy without calling die, so no sound or
            // particles are played.
            if (cameraAway.Length() > Game1.Camera.ViewArea.Width * 1.5f) { alive = false; }

            // Also removed when within 128 pixels of the left or right edge of the view.
            if (Center.X > Game1.Camera.ViewArea.Right - 128 ||
                Center.X < Game1.Camera.ViewArea.Left + 128) { alive = false; }
                
            #region /***** Image Animation *****/

            // Speeds between -1 and 1 keep the previous facing, which stops the sprite flickering
            // when the guppy is nearly still.
            if (Velocity.X > 1) { isFacingRight = true; }
            if (Velocity.X < -1) { isFacingRight = false; }

            animTimerBody += elapsedTimeMilliseconds;
            // Two body frames, each shown for 125 ms.
            if (animTimerBody > 125)
            {
                bodyFrameX++;
                if (bodyFrameX > 1) { bodyFrameX = 0; }
                animTimerBody = 0;
            }

            animTimerWings += elapsedTimeMilliseconds;
            // Four wing frames change after every 31 ms, much faster than the body.
            if (animTimerWings > 31)
            {
                wingFrameX++;
                if (wingFrameX > 3) { wingFrameX = 0; }
                animTimerWings = 0;
            }

            #endregion
        }

        private int bodyFrameX;
        private int wingFrameX;

        private float animTimerBody;
        private float animTimerWings;
        #endregion

        #region /***** Tile Collision *****/

        /// <summary>
        /// Truncated to an int, so speed 14 gives 10.
        /// </summary>
        private int SLOWER_MOVE_SPEED { get { return (int)(moveSpeed * 0.75f); } }

        protected override void onTileCollision_LeftSide(Vector2 adjVector, int tileNumber)
        {
            // Only reacts to tile type 1 while vertical speed is below a quarter of moveSpeed
            // (integer division, so 3 at speed 14), meaning the guppy is pressed flat against the
            // wall.
            if (tileNumber == 1 &&
                Math.Abs(Velocity.Y) < moveSpeed / 4)
            {
                // Slides up or down the wall toward the player's height.
                if (PlayerTarget.Center.Y < Center.Y) { velocity.Y = -SLOWER_MOVE_SPEED; }
                else { velocity.Y = SLOWER_MOVE_SPEED; }
            }

            base.onTileCollision_LeftSide(adjVector, tileNumber);
        }

        protected override void onTileCollision_RightSide(Vector2 adjVector, int tileNumber)
        {
            if (tileNumber == 1 &&
                Math.Abs(Velocity.Y) < moveSpeed / 4)
            {
                if (PlayerTarget.Center.Y < Center.Y) { velocity.Y = -SLOWER_MOVE_SPEED; }
                else { velocity.Y = SLOWER_MOVE_SPEED; }
            }


            base.onTileCollision_RightSide(adjVector , tileNumber);
        }

        protected override void onTileCollision_Ceiling(Vector2 adjVector, int tileNumber)
        {
            if (tileNumber == 1 &&
                Math.Abs(Velocity.X) < moveSpeed / 4)
            {
                // Sets horizontal speed toward the side opposite the player.
                if (PlayerTarget.Center.X < Center.X) { velocity.X = SLOWER_MOVE_SPEED; }
                else { velocity.X = -SLOWER_MOVE_SPEED; }
            }

            base.onTileCollision_Ceiling(adjVector, tileNumber);
        }

        protected override void onTileCollision_Floor(Vector2 adjVector, int tileNumber)
        {
            //only happens if it cant really go anywhere except up
            if (tileNumber == 1 &&
                Math.Abs(Velocity.X) < moveSpeed / 4 &&
                Center.Y < PlayerTarget.Center.Y - Game1.TileSize*2)
            {
                if (PlayerTarget.Center.X < Center.X) { velocity.X = SLOWER_MOVE_SPEED; }
                else { velocity.X = -SLOWER_MOVE_SPEED; }
            }

            base.onTileCollision_Floor(adjVector, tileNumber);
        }
        #endregion

        #region /***** Damage and Death *****/

        private void spawnDeathparticles()
        {

            int colourOffset = 0;
            // Yellow death particles come from the texture column 14 pixels to the right.
            if (guppyColour == ReflectType.Yellow) colourOffset = 1;

            MIRIZOParticleEngine.GetInstance().MakeParticle(Center, MIRIZOUtility.GetRandomVector2(-25, 25) * Game1.RandomNumber.Next(12, 16),
                2.5f,
                new Rectangle(370 + colourOffset * 14, 398, 14, 14),
                null,
                Color.White,
                255,
                0,
                0,
                Game1.RandomNumber.Next(-10, 10 + 1),
                5f,
                1, 1);


            //wings
            MIRIZOParticleEngine.GetInstance().MakeParticle(wingCenter, MIRIZOUtility.GetRandomVector2(-45, 45) * Game1.RandomNumber.Next(4, 12),
                0,
                new Rectangle(370 + colourOffset * 14, 412, 14, 20),
                null,
                Color.White,
                255,
                12,
                MathHelper.ToRadians(1),
                -2,
                4.5f,
                1, 1);

            // Second wing uses opposite spin values from the first so the pair tumbles apart.
            MIRIZOParticleEngine.GetInstance().MakeParticle(wingCenter, MIRIZOUtility.GetRandomVector2(-45, 45) * Game1.RandomNumber.Next(4, 12),
                0,
                new Rectangle(370 + colourOffset * 14, 412, 14, 20),
                null,
                Color.White,
                255,
                12,
                MathHelper.ToRadians(-4),
                3,
                4.5f,
                1, 1);

            //3 tiny stars
            Vector2 starVector = Vector2.Zero;
            for (int i = 0; i < 3; i++)
            {
                starVector = MIRIZOUtility.GetRandomVector2();
                // Each star starts half a tile out from the centre and moves outward along that
                // same random direction.
                MIRIZOParticleEngine.GetInstance().MakeParticle(Center + starVector * (Game1.TileSize) / 2,
                    starVector * Game1.RandomNumber.Next(6, 14),
                    1,
                    new Rectangle(colourOffset * 70, 560, 14, 14),
                    null,
                    Color.White,
                     (byte)192,
                    8,
                    0,
                    0,
                    Game1.RandomNumber.Next(40, 60) * 0.1f,
                    1, Game1.RandomNumber.Next(16, 20), 4,
                    true);
            }


        }

        protected override void onTakeDamage(int damageAmount, Vector2 bulletDirection, int weaponCode)
        {
            MIRIZOAudioEngine.PlaySound("Lil Guppy Get Hit", Center);
            base.onTakeDamage(damageAmount, bulletDirection, weaponCode);
        }
        protected override void die(bool killedByPlayer = true)
        {
            if (killedByPlayer)
            {
                // Death bullets carry the guppy's colour.
                fireDeathBullets(DeathBulletStyle.Single, guppyColour);
            }
                
            MIRIZOAudioEngine.PlaySound("Lil Guppy Death", Center);
            if (killedByPlayer) { MIRIZOEndlessModeEngine.CurrentEnvironment.Alert_KilledRespawningEnemy(EndlessEnvironment.EndlessRespawningEnemyType.LilGuppy); }

            // Runs before base.die so that wingCenter still uses the current position and facing.
            spawnDeathparticles();

            base.die(killedByPlayer);
        }
        #endregion


        #region /***** Draw Logic ******/
        /// <summary>
        /// Flinch and shake offsets move only the drawing, not the collision position.
        /// </summary>
        private Vector2 drawCenter { get { return Center + FlinchVector + ShakeVector; } }
        private SpriteEffects spriteEffects
        {
            get
            {
                if (isFacingRight) { return SpriteEffects.None; }
                else { return SpriteEffects.FlipHorizontally; }
            }
        }
        private Vector2 wingCenter
        {
            get
            {
                // Wings are drawn behind and above the body, mirrored to whichever side faces
                // away.
                if (spriteEffects == SpriteEffects.None) { return drawCenter + new Vector2(-36, -56); }
                else { return drawCenter + new Vector2(36, -56); }

            }
        }
        private Vector2 eyeCenter
        {
            get
            {
                // Eyes sit 8 pixels ahead of centre and 6 up, 4 more ahead on the second body
                // frame, mirrored when the sprite is flipped.
                Vector2 ret = new Vector2(0, -24 + 18);
                ret.X = 8;
                if (bodyFrameX == 1) { ret.X += 4; }

                if (spriteEffects != SpriteEffects.None) { ret.X *= -1; }

                Vector2 lookVector = Velocity;
                // Eyes look along the velocity, capped at 8 pixels: a velocity of (12, 0) becomes
                // (8, 0).
                if (lookVector.Length() > 8 ) { lookVector = MIRIZOUtility.SafeNormalize(Velocity) * 8; }

                return drawCenter + ret + lookVector;
            }
        }
        private int eyeFrameX
        {
            get
            {
                // The second eye frame is shown only while the guppy is flinching.
                if (FlinchVector == Vector2.Zero) { return 0; }
                else { return 1;
                }
            }
        }
        public override void Draw(SpriteBatch spriteBatch)
        {


            #region wings
            // Each wing frame is 34 pixels wide; the origin (17, 12) centres it and scale 4 draws
            // it at 136 by 96.
            if (guppyColour == ReflectType.Yellow)
            {
                spriteBatch.Draw(MIRIZOResource.TextureEnemy, wingCenter, new Rectangle(888 + wingFrameX * 34, 264, 34, 24), Color.White, 0, new Vector2(17, 12), 4, spriteEffects, 0);
            }
            else
            {

                spriteBatch.Draw(MIRIZOResource.TextureEnemy, wingCenter, new Rectangle(400 + wingFrameX * 34, 456, 34, 24), Color.White, 0, new Vector2(17, 12), 4, spriteEffects, 0);

            }
            #endregion

            #region body

            // Body frame x is 400 plus 30 per frame, plus 90 for yellow, so yellow frames start at
            // 490.
            spriteBatch.Draw(MIRIZOResource.TextureEnemy, drawCenter,
                new Rectangle(400 + bodyFrameX * 30 + textureOffset * 30 * 3, 396, 30, 30),
                Color.White,
                0f,
                new Vector2(15, 15),
                4,
                spriteEffects,
                0);

            if (bodyFrameX <= 1)
            {
                if (guppyColour == ReflectType.Yellow)
                {
                    spriteBatch.Draw(MIRIZOResource.TextureEnemy, eyeCenter,
                        new Rectangle(363, 466 + eyeFrameX * (4 + 3 * 1), 11, 7),
                        Color.White,
                        0f,
                        new Vector2(5, 3),
                        4,
                        SpriteEffects.None,
                        0);
                }
                else
                {
                    spriteBatch.Draw(MIRIZOResource.TextureEnemy, eyeCenter,
                        new Rectangle(536, 466 + eyeFrameX * (4 + 3 * 1), 11, 7),
                        Color.White,
                        0f,
                        new Vector2(5, 3),
                        4,
                        SpriteEffects.None,
                        0);
                }
            }

            // Overlay from the row below the body, tinted with ReflectColour and drawn last so it
            // sits on top of the body and eyes.
            spriteBatch.Draw(MIRIZOResource.TextureEnemy, drawCenter,
                 new Rectangle(400 + bodyFrameX * 30 + textureOffset * 30 * 3, 426, 30, 30),
                 ReflectColour,
                 0f,
                 new Vector2(15, 15),
                 4,
                 spriteEffects,
                 0);

            #endregion
            base.Draw(spriteBatch);
        }
        #endregion
    }
}
