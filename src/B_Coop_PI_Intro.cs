/*
 * Runs the scripted entrance of the Valentine boss and then hands control to the real fight.
 * Update moves a phase counter (introPhase) through timed stages: an appearance sound, a glide to
 * the room's vertical centre, a laugh and a taunt, then a shield summon with shaking, smoke and a
 * screen flash. After these stages it spawns B_Coop_PI, gives it both vehicles and the room
 * bounds, registers it and removes itself. Initialize clears the vehicle references, so
 * SetBossRoomDimensions must run after Initialize and before the final phase for the handoff to
 * carry real vehicles. Scarf, shield, float and shake animation run every frame even while the
 * boss is inactive, and Draw builds the sprite from those values.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

namespace Bleed_II
{
    public class B_Coop_PI_Intro : Boss
    {
        /// <summary>
        /// Gates only the phase script; the animation code after base.Update runs even while this
        /// is false.
        /// </summary>
        bool isActive;

        Texture2D spriteSheet;

        WE_Coop_VehiclePlatform vehicleFront;
        WE_Coop_VehiclePlatform vehicleBack;

        //Sfx
        MIRIZOAudioEngine.LoopingCue loopingCue_shield;

        //Valentine states
        bool shieldUp;

        /// <summary>
        /// Current intro stage; each stage resets introTimer to 0 when it advances.
        /// </summary>
        int introPhase; //For intro purposes
        float introTimer; //For intro purposes

        /// <summary>
        /// Time since the last small smoke puff during the shield summon; a puff spawns every 62
        /// ms.
        /// </summary>
        float shieldFXTimer;

        //Valentine's sprite data
        float valentine_shakeIntensity; //During grand summoning, shake intensity is a function of how long valentine has been summoning
        Vector2 valentine_shakeVector = Vector2.Zero;
        Vector2 valentine_floatOffset = Vector2.Zero; //For cycling behavior
        Vector2 valentine_targetFloatOffset = Vector2.Zero; //For cycling behavior
        float valentine_bodyAnimTimer;
        int valentine_bodyAnimFrameX;
        int valentine_bodyAnimFrameY;
        float valentine_scarfAnimTimer;
        int valentine_scarfAnimFrameX;
        float shiledAnimTimer;
        int shieldAnimFrameY;
        bool inTaunt;

        public B_Coop_PI_Intro()
            : base()
        {
            Width = 40;
            Height = 176;

            alwaysUpdate = true;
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
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/2_coop");

            base.loadContent();
        }

        /// <summary>
        /// The front vehicle sits 65% of the way across the room and 64 px above its bottom edge.
        /// The back vehicle below it sits at 25% across.
        /// </summary>
        Vector2 FRONT_VEHICLE_POSITION => new Vector2(MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.65f), BossRoom_MaxY - 64);
        Vector2 BACK_VEHICLE_POSITION => new Vector2(MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.25f), BossRoom_MaxY - 64);

        public override void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
        {
            base.SetBossRoomDimensions(minX, maxX, minY, maxY);

            // The boss starts 320 px left of the room's right edge at Y = -2 tiles, and phase 1
            // later moves it to BossRoom_CenterY.
            center.X = BossRoom_MaxX - 320;
            center.Y = -2 * Game1.TileSize;

            // Each vehicle's TargetX is set to its spawn X, so the vehicle is already where it is
            // aimed.
            vehicleFront = MIRIZOEntityEngine.MakeGenericEntity<WE_Coop_VehiclePlatform_Car>(FRONT_VEHICLE_POSITION, Vector2.Zero);
            vehicleFront.TargetX = FRONT_VEHICLE_POSITION.X;

            vehicleBack = MIRIZOEntityEngine.MakeGenericEntity<WE_Coop_VehiclePlatform_Truck>(BACK_VEHICLE_POSITION, Vector2.Zero);
            vehicleBack.TargetX = BACK_VEHICLE_POSITION.X;
        }

        public override void Initialize()
        {
            loopingCue_shield = MIRIZOAudioEngine.CreateLoopingCue("Valentine Shield Loop-1", 0, 0);
            shieldUp = false;
            introPhase = 0;
            introTimer = 0;

            isActive = false;

            base.Initialize();

            inTaunt = false;

            // The vehicles are cleared here and only rebuilt by SetBossRoomDimensions, which is
            // why that call has to come after this one.
            vehicleFront = null;
            vehicleBack = null;
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            if (isActive)
            {
                if (shieldUp)
                {
                    loopingCue_shield.Volume = 1.0f;
                }
                else
                {
                    loopingCue_shield.Volume = 0f;
                }
                // The cue plays during every active frame; shieldUp only decides whether it can be
                // heard.
                loopingCue_shield.Update(center, Velocity.Length(), loopingCue_shield.Volume, 15f);

                if (introPhase == 0) //Valentine is summoned
                {
                    // Setting the timer to 1 makes this sound play once; the timer then keeps
                    // counting up from 1 toward 500 ms.
                    if (introTimer <= 0) //Valentine summon sfx
                    {
                        introTimer = 1f;
                        MIRIZOAudioEngine.PlaySound("Valentine Appear-1");
                    }

                    introTimer += elapsedTimeMilliseconds;
                    if (introTimer >= 500f)
                    {
                        introPhase++;
                        introTimer = 0;
                    }
                }
                else if (introPhase == 1) //Valentine moves towards center
                {
                    valentine_animateBody(elapsedTimeMilliseconds, 0, 3, 1);

                    Vector2 destination = new Vector2(center.X, BossRoom_CenterY);
                    // Each frame moves 10% of the remaining distance, capped at 25 px, then scaled
                    // by game speed. For example, 400 px away gives 40, which is capped to 25,
                    // while 100 px away gives 10, so the glide eases in at the end.
                    Vector2 velocity = (Vector2.Lerp(center, destination, 0.1f) - center);
                    if (velocity.Length() > 25) velocity = MIRIZOUtility.SafeNormalize(velocity) * 25;
                    center += velocity * MIRIZOTimeEngine.TimeSpeed;
                    // Snaps to the destination once within 2 px times the time speed, so the
                    // easing never stalls just short of it.
                    if ((center - destination).Length() <= 2 * MIRIZOTimeEngine.TimeSpeed)
                    {
                        center = destination;
                        introPhase++;
                        introTimer = 0;
                    }
                }
                else if (introPhase == 2)
                {
                    valentine_animateBody(elapsedTimeMilliseconds, 0, 3, 1);
                    introTimer += elapsedTimeMilliseconds;
                    if (introTimer >= 200f)
                    {
                        MIRIZOAudioEngine.PlaySound("Valentine Laugh-1", Center);
                        introPhase++;
                        introTimer = 0;
                    }
                }
                else if (introPhase == 3)
                {
                    inTaunt = true;

                    valentine_bodyAnimTimer += elapsedTimeMilliseconds;
                    // 1000 / 16 is integer division and gives 62 ms per frame. The taunt cycles
                    // frames 0 to 2 of the taunt row.
                    if (valentine_bodyAnimTimer >= 1000 / 16)
                    {
                        valentine_bodyAnimFrameX++;
                        if (valentine_bodyAnimFrameX > 2) valentine_bodyAnimFrameX = 0;
                        valentine_bodyAnimTimer = 0;
                    }

                    introTimer += elapsedTimeMilliseconds;
                    if (introTimer >= 750f)
                    {
                        // Holds taunt frame 2 as the pose for the pause that follows.
                        valentine_bodyAnimTimer = 0;
                        valentine_bodyAnimFrameX = 2;
                        introPhase++;
                        introTimer = 0;
                    }
                }
                else if (introPhase == 4)
                {
                    introTimer += elapsedTimeMilliseconds;
                    if (introTimer >= 500f)
                    {
                        valentine_bodyAnimTimer = 0;
                        introPhase++;
                        introTimer = 0;
                        // Switches the body to row 1 before moving on to the shield wind-up.
                        valentine_bodyAnimFrameX = 0;
                        valentine_bodyAnimFrameY = 1;
                        introPhase = 6; //We dont want him staring forward
                    }
                }
                else if (introPhase == 5)
                {
                    inTaunt = true;
                    valentine_bodyAnimTimer += elapsedTimeMilliseconds;
                    if (valentine_bodyAnimTimer >= 1000 / 12)
                    {
                        valentine_bodyAnimFrameX++;
                        valentine_bodyAnimTimer = 0;
                    }
                    if (valentine_bodyAnimFrameX > 7)
                    {
                        inTaunt = false;
                        valentine_animateBody(elapsedTimeMilliseconds, 0, 3, 1);
                        valentine_bodyAnimFrameX = 0;
                        valentine_bodyAnimFrameY = 1;
                        introPhase++;
                        introTimer = 0;
                    }
                }
                else if (introPhase == 6)
                {
                    inTaunt = false;

                    valentine_animateBody(elapsedTimeMilliseconds, 0, 3, 1);
                    introTimer += elapsedTimeMilliseconds;
                    if (introTimer >= 400f)
                    {
                        MIRIZOAudioEngine.PlaySound("Valentine Shield Summon", Center);
                        introPhase++;
                        introTimer = 0;
                    }
                }
                else if (introPhase == 7) //Valentine grand summon
                {
                    // Row 2, frames 0 to 1, is the summoning pose.
                    valentine_animateBody(elapsedTimeMilliseconds, 0, 1, 2);

                    introTimer += elapsedTimeMilliseconds;
                    // Shake grows in a straight line with time. At 400 ms the intensity is 12 and
                    // at 750 ms it is 22.5. The camera shake uses a factor of 32, so it reaches 30
                    // at 750 ms.
                    valentine_shakeIntensity = (introTimer / (float)800) * 24; //Increase shake intensity during valentine grand summon

                    Game1.Camera.Shake((introTimer / (float)800) * 32f, 0.98f);

                    shieldFXTimer += elapsedTimeMilliseconds;
                    if (shieldFXTimer >= 1000 / 16)
                    {
                        Vector2 randDirect = MIRIZOUtility.GetRandomVector2();
                        // Each puff starts 160 px out in a random direction and is given speed -6,
                        // which sends it back toward Valentine.
                        makeBlueSmoke(Center + (randDirect * 160), randDirect, -6);
                        shieldFXTimer = 0;
                    }

                    // The phase ends at 750 ms, before the 800 ms divisor would bring the ramp to
                    // its maximum.
                    if (introTimer >= 750f)
                    {
                        // Raising shieldUp turns the shield loop on in the next frame and starts
                        // drawing the shield sprite.
                        shieldUp = true;
                        Game1.Camera.Shake(40f, 0.98f);
                        GameState_Playing.GetInstance().FlashScreen();
                        MIRIZOAudioEngine.PlaySound("Valentine Shield Appear", Center, 1f, -99f, true);
                        MIRIZOAudioEngine.PlaySound("Explosion Medium", Center, 0.925f, -99f, true);

                        int numOfSmoke = 11;
                        Vector2 newDirection = Vector2.Zero; //Temporarily holds a new direction to add to the vector2 list
                        // Produces a burst of 11 puffs 48 px from the centre. Each puff is pushed
                        // outward at a random speed from 12 to 19, because the upper bound of Next
                        // is exclusive.
                        for (int s = 0; s < numOfSmoke; s++)
                        {
                            newDirection = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ((float)360 / numOfSmoke * s));
                            makeBlueSmoke(Center + (newDirection * 48), newDirection, Game1.RandomNumber.Next(12, 20));
                        }

                        introPhase++;
                        introTimer = 0;
                    }
                }
                else if (introPhase == 8)
                {
                    // Minimum and maximum frame are both 2, so the body holds a single frame in
                    // row 2.
                    valentine_animateBody(elapsedTimeMilliseconds, 2, 2, 2);

                    introTimer += elapsedTimeMilliseconds;

                    if (introTimer >= 1250f)
                    {
                        introPhase++;
                        introTimer = 0;
                    }
                }
                else if (introPhase == 9)
                {
                    valentine_animateBody(elapsedTimeMilliseconds, 0, 3, 1);

                    introTimer += elapsedTimeMilliseconds;
                    if (introTimer >= 500f)
                    {
                        introPhase++;
                        introTimer = 0;
                    }
                }
                else
                {

                    // Silences the shield loop, since this entity is about to die and the new boss
                    // takes over.
                    loopingCue_shield.Volume = 0f;

                    // The fight boss spawns at this entity's current centre and takes over the
                    // same vehicles instead of creating new ones.
                    B_Coop_PI phobiaIncarnate = MIRIZOEntityEngine.MakeGenericEntity<B_Coop_PI>(center, Vector2.Zero);
                    phobiaIncarnate.AssignVehicle_Back(vehicleBack);
                    phobiaIncarnate.AssignVehicle_Front(vehicleFront);
                    phobiaIncarnate.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);

                    MIRIZOBossEngine.GetInstance().RegisterBoss(phobiaIncarnate);

                    // Passing false marks the removal as a scripted exit, not a player kill.
                    die(false);
                }
            }

            base.Update(elapsedTimeMilliseconds);

            // The float offset moves 5% of the way toward its target each frame. When it comes
            // within 8 px, a new random target scaled by 16 is chosen, so the drift never settles.
            valentine_floatOffset = Vector2.Lerp(valentine_floatOffset, valentine_targetFloatOffset, 0.05f * MIRIZOTimeEngine.TimeSpeed); //Lerp valentine floating towards target floating offset

            if ((valentine_floatOffset - valentine_targetFloatOffset).Length() <= 8) //If valentine is close to reach his floating offset, get a new target offset
            {
                valentine_targetFloatOffset = MIRIZOUtility.GetRandomVector2() * 16;
            }

            //Valentine's scarf animates forever
            valentine_scarfAnimTimer += elapsedTimeMilliseconds;
            if (valentine_scarfAnimTimer >= (1000 / 32))
            {
                valentine_scarfAnimFrameX++;
                // The scarf loops through 6 frames (0 to 5), one every 31 ms.
                if (valentine_scarfAnimFrameX > 5) valentine_scarfAnimFrameX = 0;
                valentine_scarfAnimTimer = 0;
            }

            //Valentine's shield animates forever
            shiledAnimTimer += elapsedTimeMilliseconds;
            if (shiledAnimTimer >= (1000 / 24))
            {
                shieldAnimFrameY++;
                // The shield loops through 3 rows (0 to 2), one every 41 ms.
                if (shieldAnimFrameY > 2) shieldAnimFrameY = 0;
                shiledAnimTimer = 0;
            }

            //Calculate valentine's shaking offsets
            valentine_shakeVector.X = Game1.RandomNumber.NextFloat() - 0.5f;
            valentine_shakeVector.Y = Game1.RandomNumber.NextFloat() - 0.5f;
            // Picks a random direction each frame and scales it by the current intensity. The
            // intensity then falls back toward 0 by 5% per frame, so the summon shake fades out on
            // its own after phase 7.
            valentine_shakeVector = MIRIZOUtility.SafeNormalize(valentine_shakeVector) * valentine_shakeIntensity;
            valentine_shakeIntensity = MathHelper.Lerp(valentine_shakeIntensity, 0, 0.05f * MIRIZOTimeEngine.TimeSpeed);
        }

        /// <summary>
        /// Spawns a fill particle and an outline particle with the same position, velocity and
        /// rotation so that the two stay lined up. The direction is normalised, so speed alone sets
        /// the velocity, and a negative speed reverses it.
        /// </summary>
        private void makeBlueSmoke(Vector2 center, Vector2 direction, float speed)
        {
            float rotation = MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360));
            MIRIZOParticleEngine.GetInstance().MakeParticle(center, MIRIZOUtility.SafeNormalize(direction) * speed, 0, new Rectangle(52, 0, 26, 26), null, new Color(34, 136, 191), 255, 0, rotation, 0, 3.5f, 1, 16, 6, true); //Blue smoke
            MIRIZOParticleEngine.GetInstance().MakeParticle(center, MIRIZOUtility.SafeNormalize(direction) * speed, 0, new Rectangle(52, 174, 26, 26), null, Color.White, 255, 0, rotation, 0, 3.5f, 1, 16, 3, true); //Blue smoke outline
        }

        protected override void die(bool killedByPlayer = true)
        {
            base.die(killedByPlayer);
        }

        /// <summary>
        /// Kills both vehicles before this entity. A NullReferenceException is thrown if
        /// SetBossRoomDimensions has not run since Initialize.
        /// </summary>
        public void KillMe()
        {
            vehicleBack.KillMe();
            vehicleFront.KillMe();

            alive = false;
        }

        /// <summary>
        /// Where the scarf and body are drawn: the centre plus shake, float drift and the base
        /// class's flinch offset.
        /// </summary>
        private Vector2 valentine_drawCenter => Center + valentine_shakeVector + valentine_floatOffset + FlinchVector;

        /// <summary>
        /// Sets the body row and steps the column every 62 ms. The column wraps to minFrameX once
        /// it passes maxFrameX or sits below minFrameX, so switching from a wider range to a
        /// narrower one snaps back into range on the next step.
        /// </summary>
        private void valentine_animateBody(float elapsedTimeMilliseconds, int minFrameX, int maxFrameX, int frameY)
        {
            valentine_bodyAnimFrameY = frameY;
            valentine_bodyAnimTimer += elapsedTimeMilliseconds;
            if (valentine_bodyAnimTimer >= 1000 / 16)
            {
                valentine_bodyAnimFrameX++;
                if (valentine_bodyAnimFrameX > maxFrameX || valentine_bodyAnimFrameX < minFrameX) valentine_bodyAnimFrameX = minFrameX;
                valentine_bodyAnimTimer = 0;
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            //Shield
            if (shieldUp)
            {
                // The shield is drawn first so that it sits behind Valentine. It moves with half
                // the float drift and the opposite shake, which separates it visually from the
                // body. Shield frames are 100×100 cells in a column at x = 400, drawn at 4× scale.
                spriteBatch.Draw(spriteSheet, Center + (valentine_floatOffset * 0.5f) - valentine_shakeVector, new Rectangle(400, shieldAnimFrameY * 100, 100, 100), Color.White, 0, new Vector2(50, 50), 4, SpriteEffects.None, 0);
            }

            //Scarf
            spriteBatch.Draw(spriteSheet, valentine_drawCenter, new Rectangle(valentine_scarfAnimFrameX * 32, 7 * 32, 32, 16), Color.White, 0, new Vector2(26, 8), 4, SpriteEffects.None, 0);

            //Body
            if (inTaunt) spriteBatch.Draw(spriteSheet, valentine_drawCenter, new Rectangle(valentine_bodyAnimFrameX * 50, 466, 50, 60), Color.White, 0, new Vector2(25, 30), 4, SpriteEffects.None, 0);
            else spriteBatch.Draw(spriteSheet, valentine_drawCenter, new Rectangle(valentine_bodyAnimFrameX * 50, 44 + (valentine_bodyAnimFrameY * 60), 50, 60), Color.White, 0, new Vector2(25, 30), 4, SpriteEffects.None, 0);

            // Taunt frames come from the row at y = 466. Other body rows start at y = 44 and are
            // 60 px apart, so row 2 begins at y = 164.
            base.Draw(spriteBatch);
        }
    }
}
