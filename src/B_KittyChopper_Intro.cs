/*
 * Stages a scripted boss intro in which a helicopter destroys a car with homing missiles, then
 * hands over to the real boss. Until Activate is called, only the car is simulated: it sits at
 * carPosition with its wheels and rattle animating, and four collision entities follow it so it
 * can be stood on. Once active, Update runs introPhase as a state machine: wait, missiles home in,
 * car falls away, chopper flies in, then settles. In the last phase it spawns a B_KittyChopper at
 * the chopper's centre, registers it with the boss engine and removes itself. Draw renders the
 * chopper parts, the car and any live missiles from one sprite sheet at scale 4.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    /// <summary>
    /// Entity whose own collisions are all disabled; the car's solidity comes only from the
    /// separate collision entities it moves around. Room bounds come from the base Boss via
    /// SetBossRoomDimensions.
    /// </summary>
    public class B_KittyChopper_Intro : Boss
    {
        /// <summary>
        /// Gates the whole intro; while false, Update parks the chopper off-world and only animates
        /// the car.
        /// </summary>
        private bool isActive = false;

        private Texture2D spriteSheet;

        private MIRIZOAudioEngine.LoopingCue loopingCue_rotors;

        /// <summary>
        /// Phase meanings in Update: 0 hold chopper and wait, 1 missiles home in, 2 car falls, 3
        /// chopper flies in, any higher value means settle and spawn the boss. introTimer is reset
        /// to 0 on every phase change.
        /// </summary>
        private int introPhase = 0;
        private float introTimer = 0;

        /// <summary>
        /// Recomputed on each read from the room bounds: 960 px left of the room, 10% of the way
        /// from the vertical centre to the bottom.
        /// </summary>
        private Vector2 CHOPPER_START_POSITION { get { return new Vector2(BossRoom_MinX - 960, MathHelper.Lerp((float)BossRoom_CenterY, (float)BossRoom_MaxY, 0.1f)); } }
        /// <summary>
        /// Resting spot 128 px inside the left edge, 20% of the way from the vertical centre to the
        /// bottom.
        /// </summary>
        private Vector2 CHOPPER_END_POSITION { get { return new Vector2(BossRoom_MinX + 128, MathHelper.Lerp((float)BossRoom_CenterY, (float)BossRoom_MaxY, 0.2f)); } }

        /// <summary>
        /// Collision shapes for the car body, roof and the two sloped ends. Update moves them to
        /// the car or to -9999 each frame, and die clears them.
        /// </summary>
        private BlockingVolume we_main;
        private PassThruFloor ptf_roof;
        private SlopedFloor sf_back;
        private SlopedFloor sf_front;

        /// <summary>
        /// Set true at the top of each Update; only the inactive path and phases 0 and 1 set it
        /// false, so the car stops being solid from phase 2 on.
        /// </summary>
        private bool suppressCarHitboxes = false;

        // handle the flinch effect from the car getting hit
        private Vector2 carFlinchVector = Vector2.Zero;
        private float carFlinchIntensity = 0;

        // handle the rattling from the car driving
        private Vector2 car_desiredShakeVector = Vector2.Zero;
        protected Vector2 car_shakeVector = Vector2.Zero;
        private float car_wheelAnimTimer = 0;
        private int car_wheelFrameX = 0;

        /// <summary>
        /// Car centre in world space. Missiles aim at it and the hitbox offsets are added to it.
        /// </summary>
        private Vector2 carPosition = Vector2.Zero;
        private Vector2 carVelocity = Vector2.Zero;
        private float carRotationRad = MathHelper.ToRadians(90);

        private float rotation = MathHelper.ToRadians(90);
        private float tailRotorRotationDeg = 0.0f;
        private float rotorAnimTimer = 0;
        private int rotorAnimFrameX = 0;
        private float cockpitAnimTimer = 0;
        private int cockpitAnimFrameX = 0;
        private int cockpitAnimFrameY = 0;

        /// <summary>
        /// Each entry is a missile's world position; Vector2.Zero marks an empty or destroyed slot,
        /// so Update and Draw skip it.
        /// </summary>
        private List<Vector2> missilePositionList = new List<Vector2>();
        private int missileFrameX = 0;
        private float missileAnimTimer = 0;

        public B_KittyChopper_Intro()
        {
            Width = 200;
            Height = 200;

            weight = 0;
            alwaysUpdate = true;
            alwaysDraw = true;
            collidesWithEntities = false;
            collidesWithTiles = false;
            ignoreAllCollisions = true;
        }

        public override void Activate()
        {
            isActive = true;
        }
        public override void Deactivate()
        {
            isActive = false;
        }

        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/2_kittyChopper");
            base.loadContent();
        }

        public override void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
        {
            base.SetBossRoomDimensions(minX, maxX, minY, maxY);

            // Parks the chopper 256 px left of the room at its final height and puts the car 512
            // px right of centre, 128 px above the floor.
            center = new Vector2(BossRoom_MinX - 256, CHOPPER_END_POSITION.Y);
            carPosition = new Vector2(BossRoom_CenterX + 512, BossRoom_MaxY - 128);
        }
        public override void Initialize()
        {
            // The rotor loop is fed the chopper's position and speed every active frame and muted
            // in phase 4 just before the entity dies.
            loopingCue_rotors = MIRIZOAudioEngine.CreateLoopingCue("Kitty Chopper Helicopter Loop");

            we_main = MIRIZOEntityEngine.MakeGenericEntity<BlockingVolume>(Vector2.Zero, Vector2.Zero);
            we_main.Width = 704;
            we_main.Height = 192;
            we_main.BlocksBullets = true;

            ptf_roof = MIRIZOEntityEngine.MakeGenericEntity<PassThruFloor>(Vector2.Zero, Vector2.Zero);
            ptf_roof.Width = 128;
            ptf_roof.Height = 128;

            sf_back = MIRIZOEntityEngine.MakeGenericEntity<SlopedFloor>(Vector2.Zero, Vector2.Zero);
            sf_back.RotationDegrees = -22.5f;
            sf_back.Width = 128;
            sf_back.Height = 128;
            sf_front = MIRIZOEntityEngine.MakeGenericEntity<SlopedFloor>(Vector2.Zero, Vector2.Zero);
            sf_front.RotationDegrees = 22.5f;
            sf_front.Width = 128;
            sf_front.Height = 128;

            // Five zeroed slots, so no missile exists or is drawn until phase 0 fills them.
            missilePositionList.Clear();
            for (int i = 0; i < 5; i++)
            {
                missilePositionList.Add(Vector2.Zero);
            }

            base.Initialize();


            // These resets run after base.Initialize. carPosition is zeroed here, so
            // SetBossRoomDimensions or SetCarPosition has to be called afterwards for the car to
            // sit in the room.
            isActive = false;

            introPhase = 0;
            introTimer = 0;

            rotation = MathHelper.ToRadians(90);
            carRotationRad = MathHelper.ToRadians(90);

            carPosition = Vector2.Zero;
            carVelocity = Vector2.Zero;

            carFlinchVector = Vector2.Zero;
            carFlinchIntensity = 0;
        }

        /// <summary>
        /// Offsets are sprite pixels times 4, matching the draw scale. They are not rotated, so
        /// they only line up while the car is level, which holds in phases where the hitboxes are
        /// live.
        /// </summary>
        private Vector2 we_main_Position
        {
            get { return carPosition + new Vector2(1, 15) * 4; }
        }
        private Vector2 we_roof_Position
        {
            get { return carPosition + new Vector2(-7, -9) * 4; }
        }
        private Vector2 sf_back_Position
        {
            get { return carPosition + new Vector2(-39, -17) * 4; }
        }
        private Vector2 sf_front_Position
        {
            get { return carPosition + new Vector2(25, -17) * 4; }
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            MIRIZOStyleEngine.Persist();

            suppressCarHitboxes = true;

            // Inactive: chopper hidden at -9999 and flinch cleared, but the car keeps its hitboxes
            // and animation so it acts as a platform before the intro starts.
            if (!isActive)
            {
                center = new Vector2(-9999.0f);
                rotation = MathHelper.ToRadians(90);
                carRotationRad = MathHelper.ToRadians(90);

                carFlinchIntensity = 0;
                carFlinchVector = Vector2.Zero;

                suppressCarHitboxes = false;

                animateCar(elapsedTimeMilliseconds);
            }
            else
            {
                loopingCue_rotors.Update(Center, Velocity.Length(), 1.0f);

                if (introPhase == 0)
                {
                    center = CHOPPER_START_POSITION;
                    rotation = MathHelper.ToRadians(90);
                    carRotationRad = MathHelper.ToRadians(90);

                    suppressCarHitboxes = false;

                    animateCar(elapsedTimeMilliseconds);

                    introTimer += elapsedTimeMilliseconds;
                    // After 200 ms the chopper is still off-screen; the missiles are launched from
                    // far away around the car.
                    if (introTimer >= 200)
                    {
                        for (int i = 0; i < missilePositionList.Count; i++)
                        {
                            // Each missile gets up to 80 px of scatter plus a vector from
                            // GetRandomVector2(280, 300) scaled by 40 + i*k tiles, where k is 4 to
                            // 8. For example, i = 2 with k = 6 gives 52 tiles, so later slots
                            // start farther out and arrive later.
                            missilePositionList[i] = carPosition + MIRIZOUtility.GetRandomVector2() * 80 + MIRIZOUtility.GetRandomVector2(280, 300) * (40 + (i * Game1.RandomNumber.Next(4, 9))) * Game1.TileSize;
                        }
                        // Overrides slot 0 to a fixed 16 tiles, so the first hit comes well before
                        // the others.
                        missilePositionList[0] = carPosition + MIRIZOUtility.GetRandomVector2(280, 300) * 16 * Game1.TileSize;
                        introPhase++;
                        introTimer = 0;
                    }
                }
                else if (introPhase == 1)
                {
                    suppressCarHitboxes = false;

                    animateCar(elapsedTimeMilliseconds);

                    bool destroyedAll = true;

                    for (int i = 0; i < missilePositionList.Count; i++)
                    {
                        if (missilePositionList[i] == Vector2.Zero)
                        {
                            continue;
                        }

                        // Cleared for any slot still live at the start of this pass, including one
                        // that explodes below, so phase 2 starts the frame after the last hit.
                        destroyedAll = false;

                        // Each missile moves straight at the car at 64 px per time unit, with no
                        // turning limit.
                        missilePositionList[i] = missilePositionList[i] + (MIRIZOUtility.NormalizedVectorFacingTarget(missilePositionList[i], carPosition) * 64 * MIRIZOTimeEngine.TimeSpeed);
                        Vector2 distanceToTarget = missilePositionList[i] - carPosition;
                        // Within 192 px the missile explodes, shakes the camera, sets the car's
                        // flinch size to 8 and frees its slot.
                        if (distanceToTarget.Length() < 192)
                        {
                            MIRIZOParticleEngine.GetInstance().Make_Explosion(missilePositionList[i], 7, 6, false);
                            MIRIZOAudioEngine.PlayCommonSound_ExplosionMedium(carPosition);
                            Game1.Camera.Shake(32, 0.95f);
                            carFlinchIntensity = 8;

                            missilePositionList[i] = Vector2.Zero;
                        }
                    }

                    if (destroyedAll)
                    {
                        Boss.MakeParticle_FinalExplosion(carPosition, true, 256, true, 0f, true, false);
                        Game1.Camera.Shake(80, 0.975f);

                        // Launches the wrecked car up and to the left; phase 2 then applies
                        // gravity to it.
                        carVelocity = new Vector2(-20, -32);
                        introPhase++;
                        introTimer = 0;
                    }
                }
                else if (introPhase == 2)
                {
                    // Gravity is boosted 2.5x and the car spins 4 degrees per time unit as it
                    // tumbles.
                    carVelocity += (GameState_Playing.Gravity * 2.5f * MIRIZOTimeEngine.TimeSpeed);
                    carPosition += (carVelocity * MIRIZOTimeEngine.TimeSpeed);

                    carRotationRad -= MathHelper.ToRadians(4 * MIRIZOTimeEngine.TimeSpeed);

                    // Ends when the car is more than 256 px past the camera's left or bottom edge.
                    // It is then parked at -9999 so it stays out of view.
                    if (carPosition.X < Game1.Camera.ViewArea.Left - 256 || carPosition.Y > Game1.Camera.ViewArea.Bottom + 256)
                    {
                        carPosition = new Vector2(-9999.0f);
                        carVelocity = Vector2.Zero;

                        introPhase++;
                        introTimer = 0;
                    }
                }
                else if (introPhase == 3)
                {
                    // Moves 7.5% of the remaining gap, capped at 32 px. From the start the gap is
                    // 1088 px horizontally, so the chopper travels at the 32 px cap until within
                    // about 427 px, then slows as the gap shrinks.
                    Vector2 moveDir = Vector2.Lerp(center, CHOPPER_END_POSITION, 0.075f) - center;
                    if (moveDir.Length() > 32)
                    {
                        moveDir = MIRIZOUtility.SafeNormalize(moveDir) * 32;
                    }
                    center = center + (moveDir * MIRIZOTimeEngine.TimeSpeed);
                    // The arrival tolerance scales with TimeSpeed so a large step cannot overshoot
                    // and keep the phase from ending.
                    if ((center - CHOPPER_END_POSITION).Length() < 8 * MIRIZOTimeEngine.TimeSpeed)
                    {
                        introPhase++;
                        introTimer = 0;
                    }
                }
                else
                {
                    // Keeps easing toward the end point while the 100 ms timer runs.
                    center = Vector2.Lerp(center, CHOPPER_END_POSITION, 0.075f * MIRIZOTimeEngine.TimeSpeed);

                    introTimer += elapsedTimeMilliseconds;
                    if (introTimer >= 100)
                    {
                        // The real boss spawns at the chopper's current centre with the same room
                        // bounds, so the swap is seamless.
                        B_KittyChopper bossEntity = MIRIZOEntityEngine.MakeGenericEntity<B_KittyChopper>(Center, Vector2.Zero);
                        bossEntity.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
                        MIRIZOBossEngine.GetInstance().RegisterBoss(bossEntity);

                        die(false);
                        loopingCue_rotors.Volume = 0;
                        // Returning skips base.Update and the hitbox and animation code for this
                        // entity's last frame.
                        return;
                    }
                }
            }

            base.Update(elapsedTimeMilliseconds);

            // Runs after the phase logic so the hitboxes track the car position set this frame.
            if (!suppressCarHitboxes)
            {
                we_main.Teleport(we_main_Position);
                ptf_roof.Teleport(we_roof_Position);
                sf_back.Teleport(sf_back_Position);
                sf_front.Teleport(sf_front_Position);
            }
            else
            {
                we_main.Teleport(Vector2.One * -9999);
                ptf_roof.Teleport(Vector2.One * -9999);
                sf_back.Teleport(Vector2.One * -9999);
                sf_front.Teleport(Vector2.One * -9999);
            }

            rotorAnimTimer += elapsedTimeMilliseconds;
            // Main rotor cycles frames 0 to 3, one every 15 ms.
            if (rotorAnimTimer >= 15)
            {
                rotorAnimTimer = 0;
                rotorAnimFrameX++;
                if (rotorAnimFrameX > 3)
                {
                    rotorAnimFrameX = 0;
                }

            }

            cockpitAnimFrameX = 0;
            cockpitAnimTimer += elapsedTimeMilliseconds;
            if (cockpitAnimTimer >= 200)
            {
                int oldAnimFrame = cockpitAnimFrameY;
                // Redraws until the pick differs from the current row, so each 200 ms tick visibly
                // changes the cockpit among rows 0 to 2.
                while (oldAnimFrame == cockpitAnimFrameY)
                {
                    cockpitAnimFrameY = Game1.RandomNumber.Next(0, 3);
                }
                cockpitAnimTimer = 0;
            }

            // Tail rotor spins 45 degrees per time unit, wrapped back into 0 to 360.
            tailRotorRotationDeg += 45 * MIRIZOTimeEngine.TimeSpeed;
            if (tailRotorRotationDeg >= 360)
            {
                tailRotorRotationDeg -= 360;
            }
            missileAnimTimer += elapsedTimeMilliseconds;
            if (missileAnimTimer >= 20)
            {
                missileFrameX++;
                if (missileFrameX > 2)
                {
                    missileFrameX = 0;
                }
                missileAnimTimer = 0;
            }

            // handle flinch effects from damage and such
            carFlinchVector.X = Game1.RandomNumber.NextFloat() - 0.5f;
            carFlinchVector.Y = Game1.RandomNumber.NextFloat() - 0.5f;
            // A random direction scaled by carFlinchIntensity gives a jitter of that many pixels.
            // It is zero when the intensity is 0, and SafeNormalize is used for the case where
            // both random components come out as 0.
            carFlinchVector = MIRIZOUtility.SafeNormalize(carFlinchVector);
            carFlinchVector *= carFlinchIntensity;
        }
        /// <summary>
        /// Car rattle and wheel frames only. Called while the car is on the ground (inactive, phase
        /// 0, phase 1), so both freeze once it falls.
        /// </summary>
        private void animateCar(float elapsedTimeMilliseconds)
        {
            // handle the shaking effect for the car if on the ground
            car_desiredShakeVector.X = 0;
            // Vertical jitter of up to ±6 px, eased halfway toward each new target per time unit
            // to soften it.
            car_desiredShakeVector.Y = (Game1.RandomNumber.NextFloat() - 0.5f) * 12;
            car_shakeVector = Vector2.Lerp(car_shakeVector, car_desiredShakeVector, 0.5f * MIRIZOTimeEngine.TimeSpeed);
            // handle the wheel animation for the car if on the ground
            car_wheelAnimTimer += elapsedTimeMilliseconds;
            // Wheels alternate between frames 0 and 1, one every 31 ms.
            if (car_wheelAnimTimer >= 31)
            {
                car_wheelFrameX++;
                if (car_wheelFrameX > 1)
                {
                    car_wheelFrameX = 0;
                }
                car_wheelAnimTimer = 0;
            }
        }

        /// <summary>
        /// Moves each collision entity out of the world before dropping the reference. Null checks
        /// make a second call harmless.
        /// </summary>
        protected void killHitboxes()
        {
            if (we_main != null)
            {
                we_main.Teleport(Vector2.One * -9999);
            }
            we_main = null;

            if (ptf_roof != null)
            {
                ptf_roof.Teleport(Vector2.One * -9999);
            }
            ptf_roof = null;

            if (sf_back != null)
            {
                sf_back.Teleport(Vector2.One * -9999);
            }
            sf_back = null;

            if (sf_front != null)
            {
                sf_front.Teleport(Vector2.One * -9999);
            }
            sf_front = null;
        }
        public void KillMe()
        {
            die(false);
        }
        /// <summary>
        /// Every death path, including KillMe and the phase 4 handover, removes the car hitboxes
        /// first.
        /// </summary>
        protected override void die(bool killedByPlayer = true)
        {
            killHitboxes();
            base.die(killedByPlayer);
        }

        /// <summary>
        /// Sprite-pixel offsets times 4, rotated by the chopper's rotation so the parts stay
        /// attached when it turns.
        /// </summary>
        private Vector2 TailRotorPosition
        {
            get { return Center + Vector2.Transform(new Vector2(10, 127) * 4, Matrix.CreateRotationZ(rotation)); }
        }
        private Vector2 RotorPosition
        {
            get { return Center + Vector2.Transform(new Vector2(-33, -3) * 4, Matrix.CreateRotationZ(rotation)); }
        }
        private Vector2 CockpitPosition
        {
            get { return Center + Vector2.Transform(new Vector2(16, -69) * 4, Matrix.CreateRotationZ(rotation)); }
        }
        /// <summary>
        /// Lets outside code place the car. Hitboxes follow on the next Update unless suppressed.
        /// </summary>
        public void SetCarPosition(Vector2 carPosition)
        {
            this.carPosition = carPosition;
        }
        private Vector2 CarDrawPosition
        {
            get { return carPosition + car_shakeVector; }
        }
        private Vector2 CarFrontWheelPosition
        {
            get { return carPosition + Vector2.Transform(new Vector2(22, -56) * 4, Matrix.CreateRotationZ(carRotationRad)); }
        }
        private Vector2 CarBackWheelPosition
        {
            get { return carPosition + Vector2.Transform(new Vector2(22, 48) * 4, Matrix.CreateRotationZ(carRotationRad)); }
        }
        private Vector2 MissileBayBGPosition
        {
            get { return Center + FlinchVector + Vector2.Transform(new Vector2(75, -80) * 4, Matrix.CreateRotationZ(rotation)); }
        }
        private Vector2 MisslePosition
        {
            get { return Center + FlinchVector + Vector2.Transform(new Vector2(76, -76) * 4, Matrix.CreateRotationZ(rotation)); }
        }

        /// <summary>
        /// Every piece uses layer depth 0, so overlap follows the batch's sort mode; with deferred
        /// sorting, later calls cover earlier ones. Chopper parts add FlinchVector and car parts
        /// add carFlinchVector, so each jitters on its own.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            // missile bay bg
            spriteBatch.Draw(spriteSheet, MissileBayBGPosition, new Rectangle(707, 422, 22, 20), Color.White, rotation, new Vector2(11, 10), 4, SpriteEffects.None, 0);

            // missile
            spriteBatch.Draw(spriteSheet, MisslePosition, new Rectangle(224, 258, 22, 32), Color.White, rotation, new Vector2(11, 27), 4, SpriteEffects.None, 0);

            // tail rotor
            spriteBatch.Draw(spriteSheet, TailRotorPosition + FlinchVector, new Rectangle(114, 214, 48, 48), Color.White, MathHelper.ToRadians(tailRotorRotationDeg), new Vector2(24, 24), 4, SpriteEffects.None, 0);

            // cockpit
            spriteBatch.Draw(spriteSheet, CockpitPosition + FlinchVector, new Rectangle(398 + (cockpitAnimFrameX * 82), cockpitAnimFrameY * 92, 82, 92), Color.White, rotation, new Vector2(41, 46), 4, SpriteEffects.None, 0);

            // heli base
            spriteBatch.Draw(spriteSheet, Center + FlinchVector, new Rectangle(268, 0, 130, 280), Color.White, rotation, new Vector2(37, 124), 4, SpriteEffects.None, 0);

            //main rotor
            spriteBatch.Draw(spriteSheet, RotorPosition + FlinchVector, new Rectangle(212 + (rotorAnimFrameX * 14), 0, 14, 258), Color.White, rotation, new Vector2(10, 129), 4, SpriteEffects.None, 0);

            // the car itself
            spriteBatch.Draw(spriteSheet, CarDrawPosition + carFlinchVector, new Rectangle(0, 0, 80, 184), Color.White, carRotationRad, new Vector2(40, 92), 4, SpriteEffects.None, 0);

            // front wheel on car
            spriteBatch.Draw(spriteSheet, CarFrontWheelPosition + carFlinchVector, new Rectangle(626 + (car_wheelFrameX * 34), 140, 34, 34), Color.White, carRotationRad - MathHelper.ToRadians(90), new Vector2(17, 17), 4, SpriteEffects.None, 0);
            // back wheel on car
            spriteBatch.Draw(spriteSheet, CarBackWheelPosition + carFlinchVector, new Rectangle(626 + (car_wheelFrameX * 34), 140, 34, 34), Color.White, carRotationRad - MathHelper.ToRadians(90), new Vector2(17, 17), 4, SpriteEffects.None, 0);

            foreach (Vector2 missilePos in missilePositionList)
            {
                // Skips Vector2.Zero slots, so destroyed missiles and the initial empty slots are
                // not drawn.
                if (missilePos == Vector2.Zero)
                {
                    continue;
                }

                // Each missile is rotated to face the car's current position, the same direction
                // Update moves it in.
                spriteBatch.Draw(spriteSheet, missilePos, new Rectangle((202 + (missileFrameX * 22)), 258, 22, 70), Color.White, MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.NormalizedVectorFacingTarget(missilePos, carPosition)), new Vector2(11, 27), 4, SpriteEffects.None, 0);
            }


            base.Draw(spriteBatch);
        }
    }
}
