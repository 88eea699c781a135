/*
 * Runs one swarm drone that moves across the screen while bobbing up and down on a sine wave
 * around a fixed height. It can fire a single aimed shot at a chosen fraction of the camera width,
 * and is removed once it is 128 pixels left of the view. Update overwrites the vertical position
 * every frame from yPos and YOffsetAngleDeg, so only horizontal motion comes from elsewhere. A
 * pending shot makes the drone reflectable in its colour, and firing it, in flight or on death,
 * clears both. SetParameters must follow Initialize and placement, since it captures the current
 * Center.Y.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class E_Sky_SwarmDrone : Enemy
    {
        private ReflectType droneColour;

        /// <summary>
        /// Centre line of the bobbing; Initialize sets it to 0, so without SetParameters the drone
        /// bobs around y = 0.
        /// </summary>
        private float yPos;

        private float animTimer;
        private int animFrameX;

        private float yOffsetAngleDeg;

        /// <summary>
        /// A value of -1 means no shot is pending; a positive value is the fraction of the view
        /// width, from its left edge, at which the shot fires.
        /// </summary>
        private float fireAtPercentage = -1f;

        public E_Sky_SwarmDrone()
        {
            Width = 64;
            Height = 64;
            maxHealth = 8;
            damage = 10;
            knockback = 10;

            collidesWithEntities = false;
            collidesWithTiles = false;

            alwaysUpdate = true;
        }

        public void SetParameters(ReflectType droneColour, bool attacks = false)
        {
            this.droneColour = droneColour;
            yPos = Center.Y;

            if (attacks)
            {
                // Example: a random 0.3 with a 1920-pixel-wide view fires once Center.X is less
                // than 576 pixels from the view's left edge.
                fireAtPercentage = MathHelper.Lerp(0.15f, 0.4f, Game1.RandomNumber.NextFloat());

                // With the chance given by WE_Sky_DroneSwarmManager.SWARM_ATTACK_IN_FRONT_CHANCE,
                // the point moves to 0.7–0.85, which a drone travelling leftward crosses sooner.
                if (MIRIZOUtility.GetRandomBool(WE_Sky_DroneSwarmManager.SWARM_ATTACK_IN_FRONT_CHANCE))
                {
                    fireAtPercentage = MathHelper.Lerp(0.7f, 0.85f, Game1.RandomNumber.NextFloat());
                }

                // The drone is reflectable only while its shot is pending.
                this.ReflectType = this.droneColour;

                MIRIZOAudioEngine.PlaySound("Small Drone Charge", Center);
            }
        }

        private int droneColourOffset
        {
            get
            {
                if (droneColour == ReflectType.Yellow) return 1;
                return 0;
            }
        }

        public float YOffsetAngleDeg
        {
            get { return yOffsetAngleDeg; }
            set
            {
                yOffsetAngleDeg = value;

                // A single correction keeps the angle within 0–360 for steps smaller than a full
                // turn.
                if (yOffsetAngleDeg < 0f) yOffsetAngleDeg += 360f;
                if (yOffsetAngleDeg > 360f) yOffsetAngleDeg -= 360f;
            }
        }

        private float yOffset
        {
            // Bob amplitude of ±32 pixels; at 8 degrees per frame, a full cycle takes 45 frames at
            // TimeSpeed 1.
            get { return (float)Math.Sin(MathHelper.ToRadians(YOffsetAngleDeg)) * 32f; }
        }

        public override void Initialize()
        {
            droneColour = ReflectType.Purple;

            fireAtPercentage = -1f;

            yPos = 0f;

            // A random starting phase keeps drones in a swarm from bobbing in step.
            yOffsetAngleDeg = Game1.RandomNumber.Next(0, 360);

            ReflectType = ReflectType.Unreflectable;
            
            base.Initialize();
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            YOffsetAngleDeg += 8f * MIRIZOTimeEngine.TimeSpeed;

            // Replaces Y outright, so vertical movement applied elsewhere never accumulates.
            center = new Vector2(Center.X, yPos + yOffset);

            // Fires as soon as the drone's share of the view width falls below the threshold; a
            // drone already left of it fires on its first update.
            if (fireAtPercentage > 0f && (Center.X - Game1.Camera.ViewArea.Left) / Game1.Camera.ViewArea.Width < fireAtPercentage)
            {
                Enemy.FireBullet(
                                shotOrigin: Center,
                                shotTarget: Center + (MIRIZOUtility.NormalizedVectorFacingTarget(Center, PlayerTarget.Center) * 512f),
                                variance: true,
                                shotSpeed: 6,
                                bulletStyle: BulletStyle.Ball96,
                                reflectType: droneColour,
                                extraUpdates: 0,
                                cueName: "AUTO",
                                makeParticle: true
                            );

                fireAtPercentage = -1f;

                ReflectType = ReflectType.Unreflectable;
            }

            base.Update(elapsedTimeMilliseconds);

            // Leaving sets alive to false without calling die, so there is no death sound,
            // particle or shot.
            if (Center.X < Game1.Camera.ViewArea.Left - 128)
            {
                alive = false;
            }

            animTimer += elapsedTimeMilliseconds;

            // Four frames of 50 ms each; the start frame here is not randomized.
            if (animTimer >= 50f)
            {
                animFrameX++;

                if (animFrameX > 3) animFrameX = 0;

                animTimer = 0f;
            }
        }

        private Vector2 drawCenter
        {
            get { return Center + FlinchVector + ShakeVector; }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Body frame turned -90 degrees; yellow drones use the block 112 pixels to the right.
            spriteBatch.Draw
            (
                MIRIZOResource.TextureEnemy,
                drawCenter,
                new Rectangle(800 + (droneColourOffset * 112) + (animFrameX * 28), 288, 28, 36),
                Color.White,
                MathHelper.ToRadians(-90f),
                new Vector2(14f, 12f),
                4f,
                SpriteEffects.None,
                0f
            );
            // Overlay tinted with ReflectColour, its row moved 36 pixels down per
            // ReflectTextureOffset step.
            spriteBatch.Draw
            (
                MIRIZOResource.TextureEnemy,
                drawCenter,
                new Rectangle(842 + (animFrameX * 28), 650 + (ReflectTextureOffset * 36), 28, 36),
                ReflectColour,
                MathHelper.ToRadians(-90f),
                new Vector2(14f, 12f),
                4f,
                SpriteEffects.None,
                0f
            );

            base.Draw(spriteBatch);
        }

        protected override void die(bool killedByPlayer = true)
        {
            // Only a player kill on Level_3_airship_3 is reported to the level.
            if (killedByPlayer) if(GameState_Playing.CurrentLevel != null) if (GameState_Playing.CurrentLevel is Level_3_airship_3) ((Level_3_airship_3)GameState_Playing.CurrentLevel).Alert_KilledRespawningEnemy();

            // Sound and explosion play on every call here, unlike the ambush drone, which plays
            // its death sound only for player kills.
            MIRIZOAudioEngine.PlaySound("Small Drone Death", Center);

            MIRIZOParticleEngine.GetInstance().MakeParticle
                (
                    Center,
                    Vector2.Zero,
                    0f,
                    new Rectangle(104, 104, 52, 52),
                    null,
                    Color.White,
                    255,
                    0f,
                    0f,
                    0f,
                    4f,
                    1f,
                    30,
                    2,
                    true,
                    0
                );

            Vector2 randomVector = new Vector2();

            randomVector = MIRIZOUtility.GetRandomVector2();
            MIRIZOParticleEngine.GetInstance().MakeParticle
                (
                    Center + (randomVector * 16f),
                    randomVector * 6f,
                    0f,
                    new Rectangle(26, 26, 26, 26),
                    null,
                    Color.White,
                    255,
                    0f,
                    MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)),
                    0f,
                    4f,
                    1f,
                    32,
                    7,
                    true,
                    0
                );

            randomVector = MIRIZOUtility.GetRandomVector2();
            MIRIZOParticleEngine.GetInstance().MakeParticle
                (
                    Center + (randomVector * 16f),
                    randomVector * 6f,
                    0f,
                    new Rectangle(26, 26, 26, 26),
                    null,
                    Color.White,
                    255,
                    0f,
                    MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)),
                    0f,
                    4f,
                    1f,
                    32,
                    7,
                    true,
                    0
                );


            // A drone killed while still holding its pending shot releases it at the player, so
            // killing it early does not cancel the attack.
            if (killedByPlayer)
            {
                if (ReflectType != ReflectType.Unreflectable)
                {
                    Enemy.FireBullet(
                                    shotOrigin: Center,
                                    shotTarget: Center + (MIRIZOUtility.NormalizedVectorFacingTarget(Center, PlayerTarget.Center) * 512f),
                                    variance: true,
                                    shotSpeed: 6,
                                    bulletStyle: BulletStyle.Ball96,
                                    reflectType: droneColour,
                                    extraUpdates: 0,
                                    cueName: "AUTO",
                                    makeParticle: true
                                );

                    fireAtPercentage = -1f;

                    ReflectType = ReflectType.Unreflectable;
                }
            }

            base.die(killedByPlayer);
        }
    }
}
