/*
 * Runs the scripted entrance of the semi-truck boss. After a shaking countdown the vehicle drives
 * in from far left of the boss room, tilts toward 20 degrees once past the room's centre, and
 * rotates back to level. It then spawns and registers a B_SemiCore at the same spot and removes
 * itself. Update steps introPhase from 0 to 3 using introTimer, while a parked truck and semi
 * trailer burst apart and fall under scaled gravity once the boss comes within range. Collision
 * comes from separately spawned BlockingVolume and SlopedFloor entities, each either teleported to
 * a part-relative spot every frame or parked at -9999, plus restrictPlayer, which holds players on
 * the rotated roof line.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace Bleed_II
{
    public class B_SemiCore_Intro : Boss
    {
        /// <summary>
        /// Set by Activate and Deactivate and cleared in Initialize; while false, Update skips the
        /// intro phases and debris physics but still runs the cockpit and wheel animations and the
        /// hitbox placement.
        /// </summary>
        bool isActive;
        Texture2D spriteSheet;

        /// <summary>
        /// Hitboxes for the container and cockpit; Update parks them at -9999 every frame and only
        /// moves them onto the vehicle in the final phase.
        /// </summary>
        BlockingVolume we_container, we_cockpit;

        /// <summary>
        /// Created in Initialize; Update feeds them the boss position each frame, and they are
        /// silenced just before the hand-off to B_SemiCore.
        /// </summary>
        private MIRIZOAudioEngine.LoopingCue loopingCue_engine, loopingCue_wheels;

        #region constructor, activate, deactivate, initialize, loadcontent
        /// <summary>
        /// The boss is a purely scripted, weightless entity: it ignores tile and entity collision
        /// and is kept updating and drawing even off-screen, because it starts thousands of pixels
        /// outside the room.
        /// </summary>
        public B_SemiCore_Intro()
        {
            Width = 128;
            Height = 128;
            weight = 0;

            // 4 * 800 gives 3200.
            maxHealth = 4 * 800;
            damage = 10;
            knockback = 20;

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
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/2_semiCore");
            base.loadContent();
        }

        /// <summary>
        /// X of -9999 keeps the vehicle far off-stage until phase 0 ends; Y puts it two tiles above
        /// the room floor.
        /// </summary>
        Vector2 SEMICORE_START_POSITION { get { return new Vector2(-9999, BossRoom_MaxY - 2 * Game1.TileSize); } }
        /// <summary>
        /// Resting spot: 9 tiles left of the room's right edge and 2 tiles above its floor, so with
        /// 64-pixel tiles it is (MaxX - 576, MaxY - 128).
        /// </summary>
        Vector2 SEMICORE_FINAL_POSITION { get { return new Vector2(BossRoom_MaxX, BossRoom_MaxY) - new Vector2(9, 2) * (float)Game1.TileSize; } }

        /// <summary>
        /// Runs the base setup first so the BossRoom_ bounds that SEMICORE_START_POSITION reads are
        /// already set when center is placed.
        /// </summary>
        public override void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
        {
            base.SetBossRoomDimensions(minX, maxX, minY, maxY);
            this.center = SEMICORE_START_POSITION;
        }

        /// <summary>
        /// Offsets are in sprite pixels multiplied by the 4x draw scale; unlike the roof corners,
        /// they are not rotated with rotationRad.
        /// </summary>
        Vector2 hbContainer_Position { get { return Center + new Vector2(-204, -61) * 4f; } }
        Vector2 hbCockpit_Position { get { return Center + new Vector2(8, -53) * 4f; } }

        /// <summary>
        /// Creates the audio cues and every collision entity that Update, Draw and killHitboxes
        /// dereference, so it has to run before any of them, and it resets the intro to phase 0.
        /// </summary>
        public override void Initialize()
        {
            loopingCue_engine = MIRIZOAudioEngine.CreateLoopingCue("Semi Core ENGINE LOOP", 0, 0);
            loopingCue_wheels = MIRIZOAudioEngine.CreateLoopingCue("Semi Core Wheels on ground loop", 0, 0);

            truckSF_front = MIRIZOEntityEngine.MakeGenericEntity<SlopedFloor>(Vector2.Zero, Vector2.Zero);
            truckSF_front.RotationDegrees = 22.5f;
            truckSF_front.Width = 128;
            truckSF_front.Height = 128;

            truckWE_front = MIRIZOEntityEngine.MakeGenericEntity<BlockingVolume>(Vector2.Zero, Vector2.Zero);
            truckWE_front.Width = 256;
            truckWE_front.Height = 256;
            truckWE_front.BlocksBullets = true;
            truckWE_back = MIRIZOEntityEngine.MakeGenericEntity<BlockingVolume>(Vector2.Zero, Vector2.Zero);
            truckWE_back.Width = 160 * 4;
            truckWE_back.Height = 112 * 4;
            truckWE_back.BlocksBullets = true;

            semiWE_mid = MIRIZOEntityEngine.MakeGenericEntity<BlockingVolume>(Vector2.Zero, Vector2.Zero);
            semiWE_mid.Width = 5 * Game1.TileSize + 16;
            semiWE_mid.Height = 8 * Game1.TileSize;
            semiWE_mid.BlocksBullets = true;
            semiWE_front = MIRIZOEntityEngine.MakeGenericEntity<BlockingVolume>(Vector2.Zero, Vector2.Zero);
            semiWE_front.Width = 4 * Game1.TileSize;
            semiWE_front.Height = 6 * Game1.TileSize;
            semiWE_front.BlocksBullets = true;
            semiWE_container = MIRIZOEntityEngine.MakeGenericEntity<BlockingVolume>(Vector2.Zero, Vector2.Zero);
            semiWE_container.Width = 17 * Game1.TileSize + 32;
            semiWE_container.Height = 10 * Game1.TileSize;
            semiWE_container.BlocksBullets = true;

            // The initial Center here is only a spawn point; Update re-parks or moves both volumes
            // every frame.
            we_container = MIRIZOEntityEngine.MakeGenericEntity<BlockingVolume>(Center, Vector2.Zero);
            we_container.Width = 1456;
            we_container.Height = 680;
            we_cockpit = MIRIZOEntityEngine.MakeGenericEntity<BlockingVolume>(Center, Vector2.Zero);
            we_cockpit.Width = 256;
            we_cockpit.Height = 616;

            isActive = false;

            introTimer = 0;
            introPhase = 0;

            base.Initialize();

            truckIntact = true;
            // The truck and semi start parked at -9999; SetPosition_Truck and SetPosition_Semi
            // must be called afterwards to place them in the room.
            SetPosition_Truck(new Vector2(-9999));
            truckVelocity = Vector2.Zero;
            truckRotationRad = 0;

            semiIntact = true;
            SetPosition_Semi(new Vector2(-9999));
            semiVelocity = Vector2.Zero;
            semiRotationRad = 0;
            bedVelocity = Vector2.Zero;
            bedRotationRad = 0;
            containerVelocity = Vector2.Zero;
            containerRotationRad = 0;
        }
        #endregion

        /// <summary>
        /// introTimer counts milliseconds within the current phase and is reset to 0 on each phase
        /// change; introPhase selects the branch in Update.
        /// </summary>
        private float introTimer;
        int introPhase;

        /// <summary>
        /// Each frame sets audio, parks the cockpit and container hitboxes, runs the current intro
        /// phase and the debris physics, calls the base update, then advances animation frames and
        /// moves or parks the part hitboxes.
        /// </summary>
        public override void Update(float elapsedTimeMilliseconds)
        {
            MIRIZOStyleEngine.Persist();

            float target_Volume = 1;
            // Wheel noise is muted while the vehicle's centre is more than 16 px above the floor
            // line used by SEMICORE_START_POSITION, and is full volume otherwise.
            if (Center.Y + 16 < BossRoom_MaxY - 2 * Game1.TileSize) { target_Volume = 0; }
            
            loopingCue_wheels.Update(Center, 0, target_Volume);
            loopingCue_engine.Update(Center, 0, 0.95f);

            // Parking these first means only the final phase's branch can leave them on the
            // vehicle for this frame.
            we_container.Teleport(new Vector2(-9999));
            we_cockpit.Teleport(new Vector2(-9999));
            cockpitAnimation = RivalCockpitAnimation.Idle;

            if (isActive)
            {
                // Phase 0 is a 2-second shaking countdown with the vehicle still off-stage.
                if (introPhase == 0)
                {
                    // Setting the timer to 1 marks the sound as started, so it plays only on the
                    // first active frame of the phase.
                    if (introTimer <= 0) 
                    {
                        introTimer = 1;
                        MIRIZOAudioEngine.PlaySound("Semi Core Intro");
                    }

                    introTimer += elapsedTimeMilliseconds;
                    // Shake grows with elapsed time: at 500 ms the intensity is 16, and at 2000 ms
                    // it is 64.
                    Game1.Camera.Shake(32 * introTimer / 1000f, 0.95f);
                    if (introTimer >= 2000.0f)
                    {
                        // Starts the drive-in 2500 px left of the room, on the start height.
                        center.X = (BossRoom_MinX) - 2500;
                        center.Y = SEMICORE_START_POSITION.Y;
                        introTimer = 0;
                        introPhase++;
                    }
                }
                else if (introPhase == 1)
                {
                    center.Y = SEMICORE_FINAL_POSITION.Y;
                    // Moves one eighth of the remaining distance, capped at 96 and floored at 0 so
                    // it never backs up. For example, 1000 px left gives a step of 96 px, and 400
                    // px left gives 50 px, each scaled by TimeSpeed.
                    float dist = MathHelper.Clamp(MathHelper.Lerp(center.X, SEMICORE_FINAL_POSITION.X, 0.125f) - center.X, 0, 96f);
                    center.X += dist * MIRIZOTimeEngine.TimeSpeed;
                    // Players are only held on the roof once the vehicle has entered the room.
                    if (center.X > BossRoom_MinX)
                    {
                        restrictPlayer(Game1.Player);
                        if (Game1.IsCoop) { restrictPlayer(Game1.PlayerTwo); }
                    }

                    if (center.X > BossRoom_CenterX)
                    {
                        // Eases 8% of the way toward 20 degrees per frame, so the angle may still
                        // be under 20 when the drive ends.
                        rotationRad = MathHelper.Lerp(rotationRad, MathHelper.ToRadians(20), 0.08f * MIRIZOTimeEngine.TimeSpeed);
                    }

                    // Because each step is an eighth of what remains, the distance shrinks without
                    // reaching zero. This check snaps the last few pixels once within 4 *
                    // TimeSpeed.
                    if (Math.Abs(center.X - SEMICORE_FINAL_POSITION.X) < (4 * MIRIZOTimeEngine.TimeSpeed))
                    {
                        center = SEMICORE_FINAL_POSITION;
                        introTimer = 0;
                        introPhase++;
                    }
                }
                else if (introPhase == 2)
                {
                    // Phase 2 holds the vehicle at its final position and rotates it back by 4
                    // degrees per frame until the tilt reaches 0. From a full 20 degrees that
                    // takes 5 frames at TimeSpeed 1.
                    center = SEMICORE_FINAL_POSITION;
                    restrictPlayer(Game1.Player);
                    if (Game1.IsCoop) { restrictPlayer(Game1.PlayerTwo); }

                    rotationRad -= MathHelper.ToRadians(4) * MIRIZOTimeEngine.TimeSpeed;
                    if (rotationRad <= 0)
                    {
                        rotationRad = 0;
                        Game1.Camera.Shake(64, 0.95f);
                        // The landing is signalled by the big shake and this sound, played once on
                        // the frame the tilt reaches 0.
                        MIRIZOAudioEngine.PlaySound("Semi Core Wheels land on ground", Center, 1f, -99f, true);
                        // The laugh only plays when no rival is in use, matching Draw, which hides
                        // the cockpit figure in that case.
                        if (!Game1.IsRivalInUse)
                        {
                            MIRIZOAudioEngine.PlaySound("Rival Laugh", Center);
                        }
                        introTimer = 0;
                        introPhase++;
                    }
                }
                else
                {
                    // The final phase puts the container and cockpit hitboxes on the vehicle and
                    // plays the laughing cockpit animation for 1250 ms.
                    we_container.Teleport(hbContainer_Position);
                    we_cockpit.Teleport(hbCockpit_Position);
                    cockpitAnimation = RivalCockpitAnimation.Laughing;

                    introTimer += elapsedTimeMilliseconds;
                    if (introTimer >= 1250.0f)
                    {
                        loopingCue_engine.Volume = 0;
                        loopingCue_wheels.Volume = 0;

                        // The replacement boss is created at the same centre and given the same
                        // room bounds, so the hand-off is seamless.
                        var s = MIRIZOEntityEngine.MakeGenericEntity<B_SemiCore>(center, Vector2.Zero);
                        s.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
                        MIRIZOBossEngine.GetInstance().RegisterBoss(s);
                        // Calling die(false) also removes all hitboxes through the override below.
                        die(false);
                        // Returning skips base.Update, the animations and the hitbox teleports for
                        // this frame, since killHitboxes has nulled those entities.
                        return;
                    }
                }

                if (truckIntact)
                {
                    // The truck breaks apart once the boss's X comes within 400 px of it.
                    if (Center.X > truckPosition.X - 400)
                    {
                        Game1.Camera.Shake(150, 0.925f);
                        MIRIZOAudioEngine.PlaySound("Kitty Chopper Car Hit Ground", Center, 1f, -99f, true);
                        Boss.MakeParticle_FinalExplosion(truckPosition + new Vector2(-12, 30) * 4f, false);
                        truckVelocity = new Vector2(64, -32);
                        truckIntact = false;
                    }
                }
                else
                {
                    // The truck then falls at 2.5x gravity while spinning 4 degrees per frame in
                    // the negative direction; its hitboxes are parked later in Update.
                    truckVelocity += GameState_Playing.Gravity * 2.5f * MIRIZOTimeEngine.TimeSpeed;
                    truckPosition += truckVelocity * MIRIZOTimeEngine.TimeSpeed;

                    truckRotationRad += MathHelper.ToRadians(-4) * MIRIZOTimeEngine.TimeSpeed;
                }

                if (semiIntact)
                {
                    // The semi is triggered by distance to the container, 500 px ahead, rather
                    // than by distance to the cab.
                    if (Center.X > containerPosition.X - 500)
                    {
                        Game1.Camera.Shake(150, 0.925f);
                        MIRIZOAudioEngine.PlaySound("Kitty Chopper Car Hit Ground", Center, 1f, -99f, true);
                        Boss.MakeParticle_FinalExplosion(semiPosition + new Vector2(-12, 42) * 4f, false);
                        Boss.MakeParticle_FinalExplosion(containerPosition + new Vector2(0, 32) * 4f, true);
                        semiVelocity = new Vector2(50, -40);
                        bedVelocity = new Vector2(64, -35);
                        containerVelocity = new Vector2(80, -32);
                        semiIntact = false;
                    }
                }
                else
                {
                    // Each fragment gets its own gravity scale and spin: cab 2x and -5 degrees,
                    // bed 3x and -3 degrees, container 4x and +7 degrees. This makes the pieces
                    // separate as they fall.
                    semiVelocity += GameState_Playing.Gravity * 2.0f * MIRIZOTimeEngine.TimeSpeed;
                    semiPosition += semiVelocity * MIRIZOTimeEngine.TimeSpeed;

                    semiRotationRad += MathHelper.ToRadians(-5) * MIRIZOTimeEngine.TimeSpeed;

                    bedVelocity += GameState_Playing.Gravity * 3f * MIRIZOTimeEngine.TimeSpeed;
                    bedPosition += bedVelocity * MIRIZOTimeEngine.TimeSpeed;

                    bedRotationRad += MathHelper.ToRadians(-3) * MIRIZOTimeEngine.TimeSpeed;

                    containerVelocity += GameState_Playing.Gravity * 4f * MIRIZOTimeEngine.TimeSpeed;
                    containerPosition += containerVelocity * MIRIZOTimeEngine.TimeSpeed;

                    containerRotationRad += MathHelper.ToRadians(7) * MIRIZOTimeEngine.TimeSpeed;
                }
            }

            base.Update(elapsedTimeMilliseconds);

            // Animate
            cockpit_animTimer += elapsedTimeMilliseconds;

            // Damaged advances the timer 1.5x as fast, so its frames change about every 83 ms
            // instead of every 125 ms.
            if (cockpitAnimation == RivalCockpitAnimation.Damaged) { cockpit_animTimer += elapsedTimeMilliseconds * 0.5f; }
            // Each state steps through its own sprite-sheet row: Idle row 0 with 4 frames, Damaged
            // row 1 with 3, Laughing row 2 with 3, and Shooting row 3 with 2.
            if (cockpit_animTimer >= 125)
            {
                // Cockpit
                switch (cockpitAnimation)
                {
                    case RivalCockpitAnimation.Idle:
                        cockpit_animFrameY = 0;
                        cockpit_animFrameX++;
                        if (cockpit_animFrameX > 3) { cockpit_animFrameX = 0; }
                        break;
                    case RivalCockpitAnimation.Damaged:
                        cockpit_animFrameY = 1;
                        cockpit_animFrameX++;
                        if (cockpit_animFrameX > 2) { cockpit_animFrameX = 0; }
                        break;
                    case RivalCockpitAnimation.Laughing:
                        cockpit_animFrameY = 2;
                        cockpit_animFrameX++;
                        if (cockpit_animFrameX > 2) { cockpit_animFrameX = 0; }
                        break;
                    // Next(0, 6) returns 0 to 5. A value of 0 to 2 shows that column of row 0; a
                    // value of 3 to 5 shows column 3 with row 1 or 2, from Next(1, 3).
                    case RivalCockpitAnimation.Fiddling:
                        cockpit_animFrameY = 0;
                        cockpit_animFrameX = Game1.RandomNumber.Next(0, 6);
                        if (cockpit_animFrameX >= 3)
                        {
                            cockpit_animFrameX = 3;
                            cockpit_animFrameY = Game1.RandomNumber.Next(1, 3);
                        }
                        break;
                    case RivalCockpitAnimation.Shooting:
                        cockpit_animFrameY = 3;
                        cockpit_animFrameX++;
                        if (cockpit_animFrameX > 1) { cockpit_animFrameX = 0; }
                        break;
                }
                cockpit_animTimer = 0.0f;
            }
            // The state can change between ticks, for example from Idle at frame 3 to Laughing.
            // These clamps keep the frame inside the new state's row before Draw uses it.
            if (cockpitAnimation == RivalCockpitAnimation.Idle)
            {
                cockpit_animFrameX = (int)MathHelper.Clamp(cockpit_animFrameX, 0, 3);
                cockpit_animFrameY = 0;
            }
            else if (cockpitAnimation == RivalCockpitAnimation.Damaged)
            {
                cockpit_animFrameX = (int)MathHelper.Clamp(cockpit_animFrameX, 0, 2);
                cockpit_animFrameY = 1;
            }
            else if (cockpitAnimation == RivalCockpitAnimation.Laughing)
            {
                cockpit_animFrameX = (int)MathHelper.Clamp(cockpit_animFrameX, 0, 2);
                cockpit_animFrameY = 2;
            }
            else if (cockpitAnimation == RivalCockpitAnimation.Fiddling)
            {
                cockpit_animFrameX = (int)MathHelper.Clamp(cockpit_animFrameX, 0, 3);
                cockpit_animFrameY = (int)MathHelper.Clamp(cockpit_animFrameY, 0, 2);
            }
            else if (cockpitAnimation == RivalCockpitAnimation.Shooting)
            {
                cockpit_animFrameX = (int)MathHelper.Clamp(cockpit_animFrameX, 0, 1);
                cockpit_animFrameY = 3;
            }

            // Constant shake
            ShakeIntensity = (10);

            // Wheels
            wheels_animTimer += elapsedTimeMilliseconds;
            // Wheels alternate between two frames, switching after more than 31 ms.
            if (wheels_animTimer > 31)
            {
                wheels_animFrameX++;
                if (wheels_animFrameX > 1) { wheels_animFrameX = 0; }
                wheels_animTimer = 0.0f;
            }

            // While intact, the truck's sloped floor and blocking volumes follow truckPosition.
            // Once it breaks, they are parked off-stage instead of following the falling sprite.
            if (truckIntact)
            {
                truckSF_front.Teleport(truckSF_front_Position);
                truckWE_front.Teleport(truckWE_front_Position);
                truckWE_back.Teleport(truckWE_back_Position);
            }
            else
            {
                truckSF_front.Teleport(new Vector2(-9999));
                truckWE_front.Teleport(new Vector2(-9999));
                truckWE_back.Teleport(new Vector2(-9999));
            }

            // The semi's volumes follow the same rule; semiWE_container tracks containerPosition,
            // not the cab.
            if (semiIntact)
            {
                semiWE_front.Teleport(semiWE_front_Position);
                semiWE_mid.Teleport(semiWE_mid_Position);
                semiWE_container.Teleport(semiWE_container_Position);
            }
            else
            {
                semiWE_front.Teleport(new Vector2(-9999));
                semiWE_mid.Teleport(new Vector2(-9999));
                semiWE_container.Teleport(new Vector2(-9999));
            }
        }

        /// <summary>
        /// Parks every collision entity off-stage and then drops the reference. After this, Update
        /// and Draw can no longer be used on this instance.
        /// </summary>
        private void killHitboxes()
        {
            we_cockpit.Teleport(new Vector2(-9999));
            we_cockpit = null;
            we_container.Teleport(new Vector2(-9999));
            we_container = null;

            truckSF_front.Teleport(new Vector2(-9999)); ;  truckSF_front = null;
            truckWE_front.Teleport(new Vector2(-9999));  truckWE_front = null;
            truckWE_back.Teleport(new Vector2(-9999));  truckWE_back = null;

            semiWE_front.Teleport(new Vector2(-9999));   semiWE_front = null;
            semiWE_mid.Teleport(new Vector2(-9999));   semiWE_mid = null;
            semiWE_container.Teleport(new Vector2(-9999));   semiWE_container = null;
        }

        /// <summary>
        /// Removes the hitboxes and marks the entity dead directly, without going through die.
        /// </summary>
        public void KillMe()
        {
            killHitboxes();
            this.alive = false;
        }

        /// <summary>
        /// Hitboxes are removed before the base handling so none stay in the world.
        /// </summary>
        protected override void die(bool killedByPlayer = true)
        {
            killHitboxes();
            base.die(killedByPlayer);
        }

        /// <summary>
        /// The two ends of the mainframe's roof, rotated with the vehicle. Draw uses origin (379,
        /// 148) on a 422x174 source, so these offsets sit one pixel or two inside its top-left and
        /// top-right edges.
        /// </summary>
        Vector2 topLeftCorner { get { return origin + Vector2.Transform(new Vector2(-378, -146) * 4f, Matrix.CreateRotationZ(rotationRad)); } }
        Vector2 topRightCorner { get { return origin + Vector2.Transform(new Vector2(42, -146) * 4f, Matrix.CreateRotationZ(rotationRad)); } }

        /// <summary>
        /// Returns the highest Y a player centre may have at its X. Outside the roof's span, or
        /// with zero width, it returns the lower corner plus 64.
        /// </summary>
        private float getPlayerMaxY(Player player)
        {
            float width = Math.Abs(topRightCorner.X - topLeftCorner.X);
            if (width == 0 || player.Center.X < topLeftCorner.X || player.Center.X > topRightCorner.X)
            {
                return Math.Max(topLeftCorner.Y, topRightCorner.Y) + 64;
            }

            // Percent is 0 at the right corner and 1 at the left. For example, with the left
            // corner at (0, 100), the right at (400, 60) and a player at x = 100, percent is 0.75
            // and the line Y is 90, minus half the player height.
            float percent = (topRightCorner.X - player.Center.X) / width;
            return MathHelper.Lerp(topRightCorner.Y, topLeftCorner.Y, percent) - Game1.Player.Height / 2;
        }

        /// <summary>
        /// Players outside the roof's X span are left alone; inside it, anyone below the roof line
        /// is moved onto it.
        /// </summary>
        private void restrictPlayer(Player player)
        {
            if (player.Center.X < topLeftCorner.X || player.Center.X > topRightCorner.X) { return; }
            if (player.Center.Y > getPlayerMaxY(player))
            {
                player.Teleport(new Vector2(player.Center.X, getPlayerMaxY(player)));
                // Horizontal velocity is kept, and the vertical velocity is replaced by -8 so the
                // player is pushed upward rather than keeping downward speed.
                player.Velocity = new Vector2(player.Velocity.X, -8);
            }
        }


        Vector2 origin { get { return Center; } }
        /// <summary>
        /// The drawing anchor adds only the vertical part of the shake plus the flinch offset.
        /// Physics and roof checks use the unshaken origin.
        /// </summary>
        Vector2 drawOrigin { get { return Center + new Vector2(0, ShakeVector.Y) + FlinchVector; } }

        /// <summary>
        /// Like the other part positions, this is a sprite-pixel offset scaled by 4 and rotated by
        /// rotationRad about the anchor.
        /// </summary>
        Vector2 cockpit_Position { get { return drawOrigin + Vector2.Transform(new Vector2(7, -99) * 4f, Matrix.CreateRotationZ(rotationRad)); } }

        /// <summary>
        /// Small wheels anchor to the unshaken origin, and the flinch offset is added before
        /// rotation, so they shift with the body while staying level with the ground.
        /// </summary>
        Vector2 smallWheelB_Position { get { return origin + Vector2.Transform(new Vector2(-336, 7) * 4f + FlinchVector, Matrix.CreateRotationZ(rotationRad)); } }
        Vector2 smallWheelBM_Position { get { return origin + Vector2.Transform(new Vector2(-284, 7) * 4f + FlinchVector, Matrix.CreateRotationZ(rotationRad)); } }
        Vector2 smallWheelFM_Position { get { return origin + Vector2.Transform(new Vector2(-172, 7) * 4f + FlinchVector, Matrix.CreateRotationZ(rotationRad)); } }
        Vector2 smallWheelF_Position { get { return origin + Vector2.Transform(new Vector2(-120, 7) * 4f + FlinchVector, Matrix.CreateRotationZ(rotationRad)); } }
        Vector2 bigWheel_Position { get { return origin + FlinchVector; } }

        Vector2 flapRoof_Position { get { return drawOrigin + Vector2.Transform(new Vector2(-201, -143) * 4f, Matrix.CreateRotationZ(rotationRad)); } }
        Vector2 flapMissiles_Position { get { return drawOrigin + Vector2.Transform(new Vector2(-326, -86) * 4f, Matrix.CreateRotationZ(rotationRad)); } }
        Vector2 flapJetL_Position { get { return drawOrigin + Vector2.Transform(new Vector2(-266, -48) * 4f, Matrix.CreateRotationZ(rotationRad)); } }
        Vector2 flapJetR_Position { get { return drawOrigin + Vector2.Transform(new Vector2(-136, -48) * 4f, Matrix.CreateRotationZ(rotationRad)); } }
        Vector2 flapLaser_Position { get { return drawOrigin + Vector2.Transform(new Vector2(-76, -86) * 4f, Matrix.CreateRotationZ(rotationRad)); } }

        /// <summary>
        /// Only Idle and Laughing are set in this class; the other states still have frame rules in
        /// Update.
        /// </summary>
        enum RivalCockpitAnimation { Idle, Damaged, Laughing, Fiddling, Shooting }

        #region intact semicore
        /// <summary>
        /// Column and row into the 64x64 cockpit frames that Draw reads starting at x = 422.
        /// </summary>
        private int cockpit_animFrameX, cockpit_animFrameY;
        private float cockpit_animTimer;
        RivalCockpitAnimation cockpitAnimation;

        private int wheels_animFrameX;
        private float wheels_animTimer;

        /// <summary>
        /// The mainframe's tilt in radians; it drives the roof line, every rotated part position
        /// and the mainframe draw.
        /// </summary>
        private float rotationRad;
        #endregion

        #region veichle parts
        // Truck
        private bool truckIntact = true;
        Vector2 truckPosition = Vector2.Zero;
        Vector2 truckVelocity = Vector2.Zero;
        private float truckRotationRad;
        public void SetPosition_Truck(Vector2 position) { truckPosition = position; }
        /// <summary>
        /// Truck wheel offsets are already in world pixels, so unlike the mainframe parts they are
        /// not multiplied by 4.
        /// </summary>
        Vector2 truckWheelB_Position { get { return truckPosition + Vector2.Transform(new Vector2(-212, 168), Matrix.CreateRotationZ(truckRotationRad)); } }
        Vector2 truckWheelF_Position { get { return truckPosition + Vector2.Transform(new Vector2(300, 168), Matrix.CreateRotationZ(truckRotationRad)); } }
        BlockingVolume truckWE_front, truckWE_back;
        /// <summary>
        /// These volume offsets follow truckPosition but ignore truckRotationRad, which only
        /// changes after the volumes are parked.
        /// </summary>
        Vector2 truckWE_front_Position { get { return truckPosition + new Vector2(72, 30) * 4f; } }
        Vector2 truckWE_back_Position { get { return truckPosition + new Vector2(-24, 6) * 4f; } }

        SlopedFloor truckSF_front;
        Vector2 truckSF_front_Position { get { return truckPosition + new Vector2(72, -10) * 4f; } }

        // Semi Cargo Trailer
        private bool semiIntact = true;
        Vector2 semiPosition = Vector2.Zero;
        Vector2 semiVelocity = Vector2.Zero;
        private float semiRotationRad;

        Vector2 bedPosition = Vector2.Zero;
        Vector2 bedVelocity = Vector2.Zero;
        private float bedRotationRad;

        Vector2 containerPosition = Vector2.Zero;
        Vector2 containerVelocity = Vector2.Zero;
        private float containerRotationRad;

        /// <summary>
        /// Places the bed and container 13 tiles behind the cab, the bed 2 tiles lower and the
        /// container 2 tiles higher. After this they move independently.
        /// </summary>
        public void SetPosition_Semi(Vector2 position)
        {
            semiPosition = position;
            bedPosition = position + new Vector2(-13, 2) * Game1.TileSize;
            containerPosition = position + new Vector2(-13, -2) * Game1.TileSize;
        }

        /// <summary>
        /// Part offsets for the trailer pieces are in world pixels and rotate with their own
        /// piece's angle.
        /// </summary>
        Vector2 semiExhaust_Position { get { return semiPosition + Vector2.Transform(new Vector2(-208, -112), Matrix.CreateRotationZ(semiRotationRad)); } }

        Vector2 semiWheel_Position { get { return semiPosition + Vector2.Transform(new Vector2(152, 208), Matrix.CreateRotationZ(semiRotationRad)); } }

        Vector2 bedWheelB_Position { get { return bedPosition + Vector2.Transform(new Vector2(-424, 72), Matrix.CreateRotationZ(bedRotationRad)); } }
        Vector2 bedWheelBM_Position { get { return bedPosition + Vector2.Transform(new Vector2(-216, 72), Matrix.CreateRotationZ(bedRotationRad)); } }
        Vector2 bedWheelFM_Position { get { return bedPosition + Vector2.Transform(new Vector2(216, 72), Matrix.CreateRotationZ(bedRotationRad)); } }
        Vector2 bedWheelF_Position { get { return bedPosition + Vector2.Transform(new Vector2(424, 72), Matrix.CreateRotationZ(bedRotationRad)); } }

        BlockingVolume semiWE_front, semiWE_mid, semiWE_container;
        Vector2 semiWE_front_Position { get { return semiPosition + new Vector2(39, 31) * 4f; } }
        Vector2 semiWE_mid_Position { get { return semiPosition + new Vector2(-34, 15) * 4f; } }
        Vector2 semiWE_container_Position { get { return containerPosition + new Vector2(0, 32) * 4f; } }

        #endregion

        /// <summary>
        /// Every sprite uses layer depth 0, so draw order decides overlap. The debris goes first,
        /// then the mainframe, flaps, cockpit and wheels on top, with the debug hitboxes of each
        /// group drawn after that group.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            // Draw trailer
            spriteBatch.Draw(spriteSheet, truckPosition + ShakeVector, new Rectangle(546, 386, 216, 100), Color.White, truckRotationRad, new Vector2(108, 50), 4f, SpriteEffects.None, 0);
            // Wheel frames are side by side on the sheet, so frame 1 starts 42 px to the right of
            // frame 0.
            spriteBatch.Draw(spriteSheet, truckWheelB_Position, new Rectangle(588 + wheels_animFrameX * 42, 537, 42, 42), Color.White, truckRotationRad, new Vector2(21, 21), 4f, SpriteEffects.None, 0);
            spriteBatch.Draw(spriteSheet, truckWheelF_Position, new Rectangle(588 + wheels_animFrameX * 42, 537, 42, 42), Color.White, truckRotationRad, new Vector2(21, 21), 4f, SpriteEffects.None, 0);

            // Debug outlines only; they read the fields that killHitboxes nulls.
            if (MIRIZOCheatEngine.DrawHitboxes) { truckWE_back.Draw(spriteBatch); truckWE_front.Draw(spriteBatch); truckSF_front.Draw(spriteBatch); }

            // Draw cargo bay
            spriteBatch.Draw(spriteSheet, semiPosition + ShakeVector, new Rectangle(271, 516, 155, 103), Color.White, semiRotationRad, new Vector2(77, 51), 4f, SpriteEffects.None, 0);
            spriteBatch.Draw(spriteSheet, semiExhaust_Position, new Rectangle(522, 408, 24, 128), Color.White, semiRotationRad, new Vector2(12, 64), 4f, SpriteEffects.None, 0);
            spriteBatch.Draw(spriteSheet, semiWheel_Position, new Rectangle(426, 512 + wheels_animFrameX * 52, 52, 52), Color.White, semiRotationRad, new Vector2(26, 26), 4f, SpriteEffects.None, 0);

            spriteBatch.Draw(spriteSheet, bedPosition + ShakeVector, new Rectangle(478, 579, 272, 41), Color.White, bedRotationRad, new Vector2(136, 20), 4f, SpriteEffects.None, 0);
            spriteBatch.Draw(spriteSheet, bedWheelB_Position, new Rectangle(426, 512 + wheels_animFrameX * 52, 52, 52), Color.White, bedRotationRad, new Vector2(26, 26), 4f, SpriteEffects.None, 0);
            spriteBatch.Draw(spriteSheet, bedWheelBM_Position, new Rectangle(426, 512 + wheels_animFrameX * 52, 52, 52), Color.White, bedRotationRad, new Vector2(26, 26), 4f, SpriteEffects.None, 0);
            spriteBatch.Draw(spriteSheet, bedWheelFM_Position, new Rectangle(426, 512 + wheels_animFrameX * 52, 52, 52), Color.White, bedRotationRad, new Vector2(26, 26), 4f, SpriteEffects.None, 0);
            spriteBatch.Draw(spriteSheet, bedWheelF_Position, new Rectangle(426, 512 + wheels_animFrameX * 52, 52, 52), Color.White, bedRotationRad, new Vector2(26, 26), 4f, SpriteEffects.None, 0);

            spriteBatch.Draw(spriteSheet, containerPosition + ShakeVector, new Rectangle(0, 516, 271, 102), Color.White, containerRotationRad, new Vector2(135, 51), 4f, SpriteEffects.None, 0);

            if (MIRIZOCheatEngine.DrawHitboxes) { semiWE_container.Draw(spriteBatch); semiWE_front.Draw(spriteBatch); semiWE_mid.Draw(spriteBatch); }

            // Draw mainframe
            spriteBatch.Draw(spriteSheet, drawOrigin, new Rectangle(0, 0, 422, 174), Color.White, rotationRad, new Vector2(379, 148), 4f, SpriteEffects.None, 0);

            // Draw flaps
            spriteBatch.Draw(spriteSheet, flapRoof_Position, new Rectangle(634, 322, 108, 14), Color.White, rotationRad, new Vector2(54, 7), 4f, SpriteEffects.None, 0);
            // The missile and laser flaps share one source rectangle, with the laser copy
            // mirrored; the two jet flaps below do the same.
            spriteBatch.Draw(spriteSheet, flapMissiles_Position, new Rectangle(360, 302, 74, 74), Color.White, rotationRad, new Vector2(37, 37), 4f, SpriteEffects.None, 0);
            spriteBatch.Draw(spriteSheet, flapLaser_Position, new Rectangle(360, 302, 74, 74), Color.White, rotationRad, new Vector2(37, 37), 4f, SpriteEffects.FlipHorizontally, 0);

            spriteBatch.Draw(spriteSheet, flapJetL_Position, new Rectangle(434, 256, 108, 62), Color.White, rotationRad, new Vector2(54, 31), 4f, SpriteEffects.None, 0);
            spriteBatch.Draw(spriteSheet, flapJetR_Position, new Rectangle(434, 256, 108, 62), Color.White, rotationRad, new Vector2(54, 31), 4f, SpriteEffects.FlipHorizontally, 0);

            // Cockpit
            spriteBatch.Draw(spriteSheet, drawOrigin, new Rectangle(0, 174, 360, 172), Color.White, rotationRad, new Vector2(380, 148), 4f, SpriteEffects.None, 0);
            // When a rival is in use, the animated figure is not drawn over the cockpit.
            if (!Game1.IsRivalInUse)
            {
                // The source rectangle is picked from the cockpit frame column and row set in
                // Update.
                spriteBatch.Draw(spriteSheet, cockpit_Position, new Rectangle(422 + cockpit_animFrameX * 64, cockpit_animFrameY * 64, 64, 64),
                    Color.White, rotationRad, new Vector2(32, 32), 4f, SpriteEffects.None, 0);
            }

            // Wheel frames are stacked horizontally, 52 px apart for small wheels and 66 px for
            // the big one.
            spriteBatch.Draw(spriteSheet, smallWheelB_Position, new Rectangle(434 + wheels_animFrameX * 52, 318, 52, 52), Color.White, rotationRad, new Vector2(26, 26), 4f, SpriteEffects.None, 0);
            spriteBatch.Draw(spriteSheet, smallWheelBM_Position, new Rectangle(434 + wheels_animFrameX * 52, 318, 52, 52), Color.White, rotationRad, new Vector2(26, 26), 4f, SpriteEffects.None, 0);
            spriteBatch.Draw(spriteSheet, smallWheelFM_Position, new Rectangle(434 + wheels_animFrameX * 52, 318, 52, 52), Color.White, rotationRad, new Vector2(26, 26), 4f, SpriteEffects.None, 0);
            spriteBatch.Draw(spriteSheet, smallWheelF_Position, new Rectangle(434 + wheels_animFrameX * 52, 318, 52, 52), Color.White, rotationRad, new Vector2(26, 26), 4f, SpriteEffects.None, 0);
            spriteBatch.Draw(spriteSheet, bigWheel_Position, new Rectangle(550 + wheels_animFrameX * 66, 192, 66, 66), Color.White, rotationRad, new Vector2(33, 33), 4f, SpriteEffects.None, 0);
            // A second, fixed 38x38 sprite is drawn on top of the big wheel at the same point.
            spriteBatch.Draw(spriteSheet, bigWheel_Position, new Rectangle(264, 346, 38, 38), Color.White, rotationRad, new Vector2(19, 19), 4f, SpriteEffects.None, 0);

            if (MIRIZOCheatEngine.DrawHitboxes) { we_container.Draw(spriteBatch); we_cockpit.Draw(spriteBatch); }

            // Runs after all parts so whatever the base class draws appears over the vehicle.
            base.Draw(spriteBatch);
        }
    }
}
