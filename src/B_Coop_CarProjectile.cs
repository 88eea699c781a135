/*
 * Drives a car-shaped boss projectile through a small state machine: it eases to a staging point,
 * waits there, then flies off along a preset velocity, and after a perfect, accurate reflect it
 * spins with a heavier weight. SetProperties supplies the staging point and launch velocity and
 * restarts staging, IsReady tells callers when Launch will work, and WasReflected_Perfect is the
 * only path into the reflected state. Each Update applies per-state movement and settings before
 * base.Update, then re-places four hitboxes along the rotated body, so the hitboxes and drawing
 * share one position and angle per frame. The car ends through die, which spawns five explosions,
 * when it touches a semi core hurtbox or any tile. If it flies more than 512 units past the left
 * or right room bounds or above y = -512, it is removed with only a shake and a sound.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class B_Coop_CarProjectile : Boss
    {

        #region Private Fields
        /// <summary>
        /// Shared boss sheet loaded in loadContent; every Draw call cuts its sprites from it.
        /// </summary>
        private Texture2D spriteSheet;
        /// <summary>
        /// Staging point given by SetProperties. Vector2.Zero counts as unset and makes the car die
        /// while staging.
        /// </summary>
        private Vector2 targetPosition = Vector2.Zero;
        /// <summary>
        /// Copied into velocity by Launch. Its angle is also the heading the car turns toward while
        /// it waits.
        /// </summary>
        private Vector2 launchVelocity = Vector2.Zero;
        /// <summary>
        /// Degrees. The staging states write this field straight through Lerp, so the wrap in
        /// RotationDeg is skipped there.
        /// </summary>
        private float rotationDeg;
        /// <summary>
        /// Four hitboxes along the car's long axis, moved every Update by the matching *_Position
        /// properties. Only hb_front ever changes its reflect type.
        /// </summary>
        private EnemyHitbox hb_back;
        private EnemyHitbox hb_midBack;
        private EnemyHitbox hb_midFront;
        private EnemyHitbox hb_front;
        /// <summary>
        /// Jitter added only to drawn positions. It chases targetOffsetVector, and the hitboxes
        /// never move with it.
        /// </summary>
        private Vector2 offsetVector = Vector2.Zero;
        private Vector2 targetOffsetVector = Vector2.Zero;
        /// <summary>
        /// Set back to true at the start of every Update. States that keep their own angle clear
        /// it, and after base.Update the angle is taken from velocity only if it is still true.
        /// </summary>
        private bool matchRotationToVelocity;
        private CarState carState;
        /// <summary>
        /// Scale of the silhouette drawn behind the car while staging. It eases toward 4 and jumps
        /// back to 4.5, which makes it pulse.
        /// </summary>
        private float posessedEffectScale = 4.0f;
        #endregion

        #region Constructor
        /// <summary>
        /// Large, invincible and with 9999 health, so in practice it ends only through die or by
        /// leaving the room. Tile collision starts off, and Update switches it per state.
        /// </summary>
        public B_Coop_CarProjectile()
        {
            Width = 160;
            Height = 160;

            invincible = true;
            maxHealth = 9999;

            damage = 10;
            knockback = 20;
            alwaysUpdate = true;

            collidesWithEntities = true;
            collidesWithTiles = false;
        }
        #endregion

        #region Overriding Methods
        protected override void loadContent()
        {
            #region spriteSheet
            spriteSheet = Game1.Instance.Content.Load<Texture2D>(@"Sprites/Bosses/2_coop");
            #endregion

            base.loadContent();
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// One add or subtract of 360 brings inputs between -360 and 720 into 0..360: -30 becomes
        /// 330 and 370 becomes 10. Exactly 360 stays 360, and values further out stay out of range.
        /// </summary>
        public float RotationDeg
        {
            get { return rotationDeg; }
            set
            {
                rotationDeg = value;
                if (rotationDeg < 0)
                {
                    rotationDeg += 360.0f;
                }
                if (rotationDeg > 360)
                {
                    rotationDeg -= 360.0f;
                }
            }
        }
        #endregion

        #region Private Properties
        /// <summary>
        /// Offsets are sprite pixels times 4, the draw scale, rotated about Center. At 0° hb_back
        /// sits at Center + (28, 276). At 90° that becomes Center + (-276, 28), so the front offset
        /// (28, -276) lands at (276, 28), pointing toward +x.
        /// </summary>
        private Vector2 hb_back_Position
        {
            get { return Center + Vector2.Transform(new Vector2(7f, 69f) * 4, Matrix.CreateRotationZ(MathHelper.ToRadians(RotationDeg))); }
        }
        private Vector2 hb_midBack_Position
        {
            get { return Center + Vector2.Transform(new Vector2(6f, 37) * 4, Matrix.CreateRotationZ(MathHelper.ToRadians(RotationDeg))); }
        }
        private Vector2 hb_midFront_Position
        {
            get { return Center + Vector2.Transform(new Vector2(6f, -37) * 4, Matrix.CreateRotationZ(MathHelper.ToRadians(RotationDeg))); }
        }
        private Vector2 hb_front_Position
        {
            get { return Center + Vector2.Transform(new Vector2(7f, -69) * 4, Matrix.CreateRotationZ(MathHelper.ToRadians(RotationDeg))); }
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Makes four new hitboxes, the front one larger at 140. The front starts unreflectable and
        /// gets a real reflect type only when the car reaches its staging point. Starting at 90°
        /// puts the front toward +x.
        /// </summary>
        public override void Initialize()
        {
            hb_back = MIRIZOEntityEngine.Make_EnemyHitbox(100, 100, this, true);
            hb_midBack = MIRIZOEntityEngine.Make_EnemyHitbox(100, 100, this, true);
            hb_midFront = MIRIZOEntityEngine.Make_EnemyHitbox(100, 100, this, true);
            hb_front = MIRIZOEntityEngine.Make_EnemyHitbox(140, 140, this, true);

            RotationDeg = 90.0f;



            extraUpdates = 1;

            collidesWithTiles = false;
            // The staging point is cleared here, so SetProperties must follow with a non-zero
            // target, or the first Update calls die.
            carState = CarState.MovingToPosition;
            targetPosition = Vector2.Zero;
            launchVelocity = Vector2.Zero;
            matchRotationToVelocity = true;


            hb_front.ReflectType = ReflectType.Unreflectable;
            base.Initialize();
        }
        public bool IsReady
        {
            get
            {
                if (carState == CarState.Ready)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// True in both flight states, so it stays true after a reflect.
        /// </summary>
        public bool HasBeenLaunched
        {
            get
            {
                if (carState == CarState.Launched ||
                    carState == CarState.Reflected)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Does nothing unless the car is Ready. The angle is set from the new velocity right away,
        /// so the car faces its path before the next Update.
        /// </summary>
        public void Launch()
        {
            if (!IsReady)
            {
                return;
            }

            velocity = launchVelocity;
            RotationDeg = MathHelper.ToDegrees(MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.SafeNormalize(Velocity)));
            carState = CarState.Launched;
        }
        /// <summary>
        /// Sends the car back to staging from any state, including mid-flight.
        /// </summary>
        public void SetProperties(Vector2 targetPosition, Vector2 launchVelocity)
        {
            carState = CarState.MovingToPosition;
            this.targetPosition = targetPosition;
            this.launchVelocity = launchVelocity;
        }

        /// <summary>
        /// Per-frame defaults (tiles on, angle follows velocity, weight 0.95) are set first so each
        /// state only overrides what it needs.
        /// </summary>
        public override void Update(float elapsedTimeMilliseconds)
        {
            collidesWithTiles = true;
            matchRotationToVelocity = true;
            extraUpdates = 1;
            weight = 0.95f;

            switch (carState)
            {
                #region MovingToPosition
                // velocity and weight are zeroed so base.Update adds no movement; the car moves
                // only by writing center directly.
                case CarState.MovingToPosition:
                    {
                        //some fail safes
                        if (targetPosition == Vector2.Zero)
                        {
                            // die does not leave the case, so the rest of this state still runs
                            // this frame.
                            die(false);
                        }


                        matchRotationToVelocity = false;
                        collidesWithTiles = false;
                        velocity = Vector2.Zero;
                        weight = 0;
                        float targetRotation = MathHelper.ToDegrees(MIRIZOUtility.Vector2ToRadians(launchVelocity));
                        // Lerp works on raw degrees. If the current and target angles are more
                        // than 180 apart, the car turns the long way, for example from 350 toward
                        // 10 through 180.
                        rotationDeg = MathHelper.Lerp(rotationDeg, targetRotation, 0.05f * MIRIZOTimeEngine.TimeSpeed);

                        //move to position
                        int moveSpeed = 20;
                        // Each step is a quarter of the remaining distance, capped at 20. At 200
                        // away the quarter is 50, so the step is 20; at 40 away it is 10. The step
                        // is then scaled by TimeSpeed.
                        Vector2 moveDirection = Vector2.Lerp(Center, targetPosition, 0.25f) - Center;
                        if (moveDirection.Length() > moveSpeed)
                        {
                            moveDirection = MIRIZOUtility.SafeNormalize(moveDirection) * moveSpeed;
                        }
                        center += moveDirection * MIRIZOTimeEngine.TimeSpeed;

                        //transition to state if we have reached the target
                        Vector2 distance = center - targetPosition;
                        // The front hitbox matches the player's reflect type. If the player's
                        // attack type is unreflectable, or in co-op, a coin flip can switch it to
                        // the opposite type.
                        if (distance.Length() <= 32.0f)
                        {
                            hb_front.ReflectType = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);
                            if (Game1.Player.AttackType == ReflectType.Unreflectable || Game1.IsCoop)
                            {
                                if (MIRIZOUtility.GetRandomBool())
                                {
                                    hb_front.ReflectType = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer);
                                }
                            }

                            carState = CarState.Ready;
                        }
                    }break;
                #endregion

                #region Ready
                // Holds position the same way as staging, with half the turn rate. It also pulls
                // center 5% per frame toward the staging point to undo any drift.
                case CarState.Ready:
                    {
                        //some fail safes
                        if (targetPosition == Vector2.Zero)
                        {
                            die(false);
                        }


                        matchRotationToVelocity = false;
                        collidesWithTiles = false;
                        velocity = Vector2.Zero;
                        weight = 0;
                        float targetRotation = MathHelper.ToDegrees(MIRIZOUtility.Vector2ToRadians(launchVelocity));
                        rotationDeg = MathHelper.Lerp(rotationDeg, targetRotation, 0.025f * MIRIZOTimeEngine.TimeSpeed);

                        //lerp to me if i have moved a bit any how
                        center = Vector2.Lerp(center, targetPosition, 0.05f * MIRIZOTimeEngine.TimeSpeed);
                       

                        

                    }break;
                #endregion
                #region Launched
                // Keeps the Update defaults: tiles collide, weight 0.95, and the angle follows
                // velocity.
                case CarState.Launched:
                    {
                        //transition to reflected is handled via code elsewhere (but called in this class)
                    }
                    break;
                #endregion
                #region Reflected

                // Spins 8° per frame, scaled by TimeSpeed, through the property, so the angle
                // stays wrapped.
                case CarState.Reflected:
                    {
                        //weight
                        extraUpdates = 1;
                        weight = 1.1f;

                        matchRotationToVelocity = false;
                        RotationDeg += 8.0f * MIRIZOTimeEngine.TimeSpeed;

                    }
                    break;
                #endregion

                default:
                    break;
            }

            base.Update(elapsedTimeMilliseconds);

            #region rotationDeg
            // In practice this applies only to Launched, since the other states clear the flag.
            if(matchRotationToVelocity)
            { 
                RotationDeg = MathHelper.ToDegrees(MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.SafeNormalize(Velocity)));
            }


            #endregion

            #region wheelAnimation
            // Switches the wheel frame between 0 and 1 once 31 ms have built up.
            wheelAnimTimer += elapsedTimeMilliseconds;
            if (wheelAnimTimer >= 31.0f)
            {
                wheelFrameX++;
                if (wheelFrameX > 1)
                {
                    wheelFrameX = 0;
                }

                wheelAnimTimer = 0.0f;
            }
            #endregion


            // Done after base.Update and the angle update, so the hitboxes match this frame's
            // position and rotation.
            hb_back.Teleport(hb_back_Position);
            hb_midBack.Teleport(hb_midBack_Position);
            hb_midFront.Teleport(hb_midFront_Position);
            hb_front.Teleport(hb_front_Position);

            // Once the jitter is within 4 units of its goal, a new random goal up to 16 long is
            // picked. The jitter then closes 10% of the gap each frame.
            Vector2 offsetDiff = offsetVector - targetOffsetVector;
            if (offsetDiff.Length() < 4.0f)
            {
                targetOffsetVector = MIRIZOUtility.GetRandomVector2() * 16.0f;
            }
            offsetVector = Vector2.Lerp(offsetVector, targetOffsetVector, 0.10f * MIRIZOTimeEngine.TimeSpeed);

            //leaving screen around left
            if (Velocity.X < 0 && Center.X < BossRoom_MinX - 512)
            {
                Game1.Camera.Shake(40, 0.95f);
                MIRIZOAudioEngine.PlaySound("Kitty Chopper Car Hit Ground", Vector2.Lerp(Game1.Camera.Center, Center, 0.5f), 1.0f, -99);
                alive = false;
            }
            //leaving screen around right
            else if (Velocity.X > 0 && Center.X > BossRoom_MaxX + 512)
            {
                Game1.Camera.Shake(40, 0.95f);
                MIRIZOAudioEngine.PlaySound("Kitty Chopper Car Hit Ground", Vector2.Lerp(Game1.Camera.Center, Center, 0.5f), 1.0f, -99);
                alive = false;
            }
            //leaving screen at top
            else if (Velocity.Y < 0 && Center.Y < -512)
            {
                Game1.Camera.Shake(40, 0.95f);
                MIRIZOAudioEngine.PlaySound("Kitty Chopper Car Hit Ground", Vector2.Lerp(Game1.Camera.Center, Center, 0.5f), 1.0f, -99);
                alive = false;
            }

            //posessedEffectScale lerp
            posessedEffectScale = MathHelper.Lerp(posessedEffectScale, 4.0f, 0.15f * MIRIZOTimeEngine.TimeSpeed);
            if(posessedEffectScale <= 4.1f)
            {
                posessedEffectScale = 4.5f;
            }
        }

        /// <summary>
        /// Only semi core hurtboxes, also accepted by the base check, can trigger onCollision.
        /// </summary>
        protected override bool isRelevant(Entity entity)
        {
            return entity is WE_Coop_SemiCore_Hurtbox &&
                   base.isRelevant(entity);
        }

        /// <summary>
        /// Any relevant contact ends the car; only a semi core hurtbox also takes the hit and
        /// shakes the camera.
        /// </summary>
        protected override void onCollision(Entity other, Vector2 adjVector)
        {
            if (other is WE_Coop_SemiCore_Hurtbox)
            {
                ((WE_Coop_SemiCore_Hurtbox)other).WasHitByValentineAttack();
                Game1.Camera.Shake(50, 0.95f);
            }

            die(false);
        }
        /// <summary>
        /// Tile hits can happen only in flight, because both staging states turn tile collision
        /// off.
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
        /// Five explosions line the body, front to back, with a larger one at Center. They are
        /// placed at the hitbox centers, so Initialize must have run.
        /// </summary>
        protected override void die(bool killedByPlayer = true)
        {

            EnemyBullet_Explosion bullet = MIRIZOEntityEngine.MakeGenericEntity<EnemyBullet_Explosion>(hb_front.Center, Vector2.Zero);
            bullet.SetParameters(256, 256, 10, true, 1.0f);

            bullet = MIRIZOEntityEngine.MakeGenericEntity<EnemyBullet_Explosion>(hb_midFront.Center, Vector2.Zero);
            bullet.SetParameters(256, 256, 10, true, 1.0f);

            bullet = MIRIZOEntityEngine.MakeGenericEntity<EnemyBullet_Explosion>(Center, Vector2.Zero);
            bullet.SetParameters(384, 384, 10, true, 1.0f);

            bullet = MIRIZOEntityEngine.MakeGenericEntity<EnemyBullet_Explosion>(hb_midBack.Center, Vector2.Zero);
            bullet.SetParameters(256, 256, 10, true, 1.0f);

            bullet = MIRIZOEntityEngine.MakeGenericEntity<EnemyBullet_Explosion>(hb_back.Center, Vector2.Zero);
            bullet.SetParameters(256, 256, 10, true, 1.0f);
            base.die(killedByPlayer);
        }
        public void KillMe()
        {
            die(false);
        }

        /// <summary>
        /// The front hitbox is made unreflectable before any check, so even a rejected reflect
        /// removes further chances.
        /// </summary>
        public override void WasReflected_Perfect(Vector2 reflectDirection, Player player)
        {
            //turn off my hitbox
            hb_front.ReflectType = ReflectType.Unreflectable;

            //make sure im in the correct state
            if (carState != CarState.Launched)
            {
                return;
            }

            // The reflect must point well enough against the current direction of travel, or
            // nothing happens.
            if (!MIRIZODifficultyEngine.IsReflectAccurate(reflectDirection, MIRIZOUtility.SafeNormalize(Velocity)))
            {
                return;
            }

            // Vertical part is weighted by 1.25 and the speed set to 30. A reflect of (1, 1)
            // becomes (1, 1.25), then about (0.625, 0.781) after normalizing, giving roughly
            // (18.7, 23.4).
            velocity = MIRIZOUtility.SafeNormalize(reflectDirection * new Vector2(1,1.25f)) * 30.0f;
            carState = CarState.Reflected;

            base.WasReflected_Perfect(reflectDirection, player);
        }
        /// <summary>
        /// Same scaled-and-rotated offset scheme as the hitbox positions, for the two wheel
        /// sprites.
        /// </summary>
        private Vector2 wheelFront_Position
        {
            get { return Center + Vector2.Transform(new Vector2(23f, -56) * 4, Matrix.CreateRotationZ(MathHelper.ToRadians(RotationDeg))); }
        }
        private Vector2 wheelBack_Position
        {
            get { return Center + Vector2.Transform(new Vector2(23f, 47) * 4, Matrix.CreateRotationZ(MathHelper.ToRadians(RotationDeg))); }
        }
        /// <summary>
        /// Draw order: silhouette (staging only), body, tinted reflect overlay, wheels, base, then
        /// debug hitboxes. Only the sprites add offsetVector.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            #region posessedEffectSilouette
            if (carState == CarState.Ready ||
                carState == CarState.MovingToPosition)
            {
                spriteBatch.Draw(
                            spriteSheet,
                            Center + offsetVector,
                            new Rectangle(500, 216, 65, 184),
                            Color.White,
                            MathHelper.ToRadians(RotationDeg),
                            new Vector2(25, 93),
                            posessedEffectScale,
                            SpriteEffects.None,
                            0.0f);
            }
            #endregion

            #region Sprite
            spriteBatch.Draw(
                            spriteSheet,
                            Center + offsetVector,
                            new Rectangle(0, 240, 65, 184),
                            Color.White,
                            MathHelper.ToRadians(RotationDeg),
                            new Vector2(25, 93),
                            4.0f,
                            SpriteEffects.None,
                            0.0f);
            #endregion

            #region Sprite Reflection
            // Each reflect variant is a 65-pixel column starting at x 130, picked by the front
            // hitbox's texture offset and tinted with its colour.
            spriteBatch.Draw(
                            spriteSheet,
                            Center + offsetVector,
                            new Rectangle(130 + hb_front.ReflectTextureOffset * 65, 240, 65, 184),
                            hb_front.ReflectColour,
                            MathHelper.ToRadians(RotationDeg),
                            new Vector2(25, 93),
                            4.0f,
                            SpriteEffects.None,
                            0.0f);
            #endregion

            #region Sprite Wheels

            // Wheel frames are 34-pixel cells starting at x 126.
            spriteBatch.Draw(
                spriteSheet,
                wheelFront_Position + offsetVector,
                new Rectangle(126 + wheelFrameX * 34, 424, 34, 34),
                Color.White,
                MathHelper.ToRadians(RotationDeg),
                new Vector2(17, 17),
                4.0f,
                SpriteEffects.None,
                0.0f);
            spriteBatch.Draw(
                spriteSheet,
                wheelBack_Position + offsetVector,
                new Rectangle(126 + wheelFrameX * 34, 424, 34, 34),
                Color.White,
                MathHelper.ToRadians(RotationDeg),
                new Vector2(17, 17),
                4.0f,
                SpriteEffects.None,
                0.0f);

            #endregion

            base.Draw(spriteBatch);

            #region Hitboxes
            if (MIRIZOCheatEngine.DrawHitboxes)
            {
                hb_back.Draw(spriteBatch);
                hb_midBack.Draw(spriteBatch);
                hb_midFront.Draw(spriteBatch);
                hb_front.Draw(spriteBatch);
            }
            #endregion
        }


        #endregion
        private enum CarState
        {
            MovingToPosition,
            Ready,
            Launched,
            Reflected
        }
        private float wheelAnimTimer;
        private int wheelFrameX;


    }
}
