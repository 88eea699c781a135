/*
 * Runs the first round of the two-player Valentine fight as a per-frame state machine that cycles
 * Idle and Bullets, and enters ShieldBreak whenever Alert_PlayerBrokeShield is called. A separate
 * shield hitbox entity follows her and is parked far off screen while she is exposed; that parking
 * also silences the shield loop and hides the shield sprite. Initialize must run before the room,
 * activation or vehicle calls, because it creates the hitbox and clears both vehicle references.
 * On death, die builds the next round's intro, hands it the room and any living vehicles, and
 * swaps boss registration to it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    /// <summary>
    /// First round of the two-player fight, taken over from B_Coop_PI_Intro with both vehicle
    /// platforms. Valentine floats above the road behind her shield and sends volleys of homing
    /// bullets; an explosion that reaches her (PlayerBullet_Explosion) breaks the shield, and she
    /// can be damaged until the window ends or the round's damage cap is reached, then the shield
    /// comes back. When her health runs out she hands the vehicles over to B_Coop_PII_Intro.
    /// </summary>
    public class B_Coop_PI : Boss
    {
        public const int HEALTH = 300;
        public const int DAMAGE = 10;
        /// <summary>
        /// Also used as knockback in the constructor, and as the top speed and arrival radius base
        /// in floatAround.
        /// </summary>
        private const int MOVE_SPEED = 20;

        Texture2D spriteSheet;

        /// <summary>
        /// Kept only so die can pass them on; unused by this round's own movement and attacks.
        /// </summary>
        WE_Coop_VehiclePlatform vehicleFront;
        WE_Coop_VehiclePlatform vehicleBack;

        #region Valentine States
        private enum ValentineState
        {
            Idle,           //floats in the upper right part of the room
            Bullets,        //fires volleys of homing bullets
            ShieldBreak     //the shield breaks and she can be damaged
        };

        /// <summary>
        /// Initialize writes this field directly so the setter's timer reset is skipped there; it
        /// resets the same values by hand.
        /// </summary>
        private ValentineState bossState = ValentineState.Idle;
        /// <summary>
        /// Changing to a different state resets attackTimer and attackPhase.
        /// </summary>
        private ValentineState BossState
        {
            get { return bossState; }
            set
            {
                // Setting the same state again keeps the timers, so repeated assignments in a
                // frame do not restart an attack.
                if (bossState != value)
                {
                    attackTimer = 0;
                    attackPhase = 0;
                }
                bossState = value;
            }
        }
        #endregion

        #region Attack tables
        /// <summary>
        /// Milliseconds spent in Idle before each bullet attack, read through
        /// MIRIZODifficultyEngine.GetValue; later entries are shorter waits.
        /// </summary>
        int[] _idleWaitTime = new int[] { 1000, 850, 700, 550 };
        /// <summary>
        /// Number of volleys per Bullets attack; volley phases run from 1 up to and including this
        /// value.
        /// </summary>
        int[] _bulletsVolleyCount = new int[] { 1, 2, 2, 3 };
        #endregion

        /// <summary>
        /// Shared by every state as its step counter; each state reads attackPhase as its own
        /// sub-step and attackTimer as milliseconds in that step.
        /// </summary>
        float attackTimer; int attackPhase;
        /// <summary>
        /// shotTimer counts down to the next bullet; shotCounter is the bullets left in the current
        /// volley.
        /// </summary>
        float shotTimer; int shotCounter;

        EnemyHitbox hb_shield;
        MIRIZOAudioEngine.LoopingCue loopingCue_shield;
        /// <summary>
        /// Alpha of the white overlay on the shield sprite, kept in 0 to 255 because Draw casts it
        /// to a byte.
        /// </summary>
        float shieldOverlayAlpha;
        /// <summary>
        /// Spaces the smoke puffs in shield break phase 4, one every 62 ms.
        /// </summary>
        float shieldFXTimer;
        /// <summary>
        /// Damage taken in the current vulnerable window, compared against
        /// MaxDamageSufferedPerRound.
        /// </summary>
        int damageTaken;

        /// <summary>
        /// Kept inside the room by getNewTargetPosition, except for the room centre set by
        /// SetBossRoomDimensions.
        /// </summary>
        Vector2 targetPosition = Vector2.Zero;

        #region animation
        float body_animTimer;
        int body_animFrameX, body_animFrameY;
        float scarf_animTimer;
        int scarf_animFrameX;
        float shieldAnimTimer;
        int shieldAnimFrameY;
        Vector2 floatOffset = Vector2.Zero, targetFloatOffset = Vector2.Zero;
        #endregion

        /// <summary>
        /// A third of max health plus 16, as in the second round.
        /// </summary>
        float MaxDamageSufferedPerRound { get { return (MaxHealth / 3.0f) + 16; } }

        /// <summary>
        /// With no weight and no entity or tile collisions she floats freely; alwaysUpdate keeps
        /// her running even when off screen.
        /// </summary>
        public B_Coop_PI()
        {
            Width = 40;
            Height = 176;
            weight = 0;
            maxHealth = HEALTH;
            damage = DAMAGE;
            knockback = MOVE_SPEED;
            alwaysUpdate = true;
            collidesWithEntities = false;
            collidesWithTiles = false;

            pointWorth = PointWorth_Boss;
        }

        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/2_coop");

            base.loadContent();
        }

        public void AssignVehicle_Front(WE_Coop_VehiclePlatform vehicle)
        {
            vehicleFront = vehicle;
        }

        public void AssignVehicle_Back(WE_Coop_VehiclePlatform vehicle)
        {
            vehicleBack = vehicle;
        }

        public override void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
        {
            base.SetBossRoomDimensions(minX, maxX, minY, maxY);

            // Needs Initialize to have run, since that is where hb_shield is created.
            hb_shield.Teleport(center);
            targetPosition = center;
        }

        /// <summary>
        /// The shield hitbox is a separate entity, so it follows the boss's activation.
        /// </summary>
        public override void Deactivate()
        {
            hb_shield.Deactivate();
            base.Deactivate();
        }
        public override void Activate()
        {
            hb_shield.Activate();
            base.Activate();
        }

        public override void Initialize()
        {
            // Created once per Initialize; Update sets its volume every frame and die turns it
            // down.
            loopingCue_shield = MIRIZOAudioEngine.CreateLoopingCue("Valentine Shield Loop-1", 1, 0);

            // 28 sprite pixels * 4 scale * 2 = 224 units on each side, parked off screen until the
            // room is known.
            hb_shield = MIRIZOEntityEngine.Make_EnemyHitbox(28 * 4 * 2, 28 * 4 * 2, this, true);
            // -9999 is the parked spot; Update treats anything left of -7777 as parked when
            // setting the shield loop volume.
            hb_shield.Teleport(new Vector2(-9999));

            // Set before base.Initialize, and again after the constructor, so health and damage
            // start from the round's constants.
            maxHealth = HEALTH;
            damage = DAMAGE;

            base.Initialize();

            shotTimer = 0;
            shotCounter = 0;
            damageTaken = 0;
            shieldOverlayAlpha = 0;
            bossState = ValentineState.Idle;
            attackPhase = 0;
            attackTimer = 0;
            // The round starts shielded; only the vulnerable phase of ShieldBreak clears this.
            invincible = true;
            ReflectType = ReflectType.Unreflectable;

            // Any vehicles must be assigned after Initialize, or they are lost here.
            vehicleFront = null;
            vehicleBack = null;
        }

        /// <summary>
        /// Called when an explosion reaches her. Calls that arrive once the break has started are
        /// ignored.
        /// </summary>
        public void Alert_PlayerBrokeShield()
        {
            if (BossState == ValentineState.ShieldBreak) { return; }

            // Counting starts fresh for the coming vulnerable window, which is capped by
            // MaxDamageSufferedPerRound.
            damageTaken = 0;
            shieldOverlayAlpha = 0;
            // Entering from Idle or Bullets drops the current attack, since the setter resets
            // attackTimer and attackPhase.
            BossState = ValentineState.ShieldBreak;
        }

        /// <summary>
        /// Random point in the upper right area of the room: 70-90% across and 15-50% down.
        /// </summary>
        private void getNewTargetPosition()
        {
            // Random.Next excludes its upper bound, so for a room spanning X 0 to 1000 the target
            // X falls in 700 to 899.
            targetPosition = new Vector2(Game1.RandomNumber.Next((int)MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.7f), (int)MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.9f)), Game1.RandomNumber.Next((int)MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.15f), (int)MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.5f)));
        }

        private void floatAround()
        {
            // The desired velocity is MOVE_SPEED units per update toward the target.
            Vector2 itsDestiny = MIRIZOUtility.NormalizedVectorFacingTarget(Center, targetPosition) * MOVE_SPEED;

            // Closes 2.5% of the gap to the desired velocity each update at normal time speed,
            // which gives her a slow, drifting turn.
            velocity = Vector2.Lerp(velocity, itsDestiny, 0.025f * MIRIZOTimeEngine.TimeSpeed);

            // Treated as arrived within two frames of travel, so a new target is picked before she
            // overshoots.
            if ((Center - targetPosition).Length() <= MOVE_SPEED * 2 * MIRIZOTimeEngine.TimeSpeed)
            {
                getNewTargetPosition();
            }
        }

        /// <summary>
        /// Bullets spawn from here. It is built on drawCenter, so it follows shake and float offset
        /// as drawn.
        /// </summary>
        private Vector2 hand_Position { get { return drawCenter + new Vector2(-12, -64); } }

        public override void Update(float elapsedTimeMilliseconds)
        {
            // The hitbox still holds last frame's position at this point, so the loop is silent on
            // frames after a vulnerable or re-summon step parked it.
            if (hb_shield.Center.X > -7777)
            {
                loopingCue_shield.Volume = 1;
            }
            else
            {
                loopingCue_shield.Volume = 0;
            }
            loopingCue_shield.Update(center, Velocity.Length(), loopingCue_shield.Volume);

            // Every state starts with the shield on her; ShieldBreak phases 3 and 4 park it again
            // later in the same frame.
            hb_shield.Teleport(Center);

            switch (BossState)
            {
                #region idle
                case ValentineState.Idle:
                    {
                        MIRIZOStyleEngine.Persist();

                        // Idle keeps her fully shielded every frame, whatever state she came from.
                        damageTaken = 0;
                        invincible = true;
                        shieldOverlayAlpha = 0;

                        floatAround();
                        animate_Body(elapsedTimeMilliseconds, 0, 3, 1);

                        attackTimer += elapsedTimeMilliseconds;
                        // For example, with a wait of 1000 ms she drifts for one second, then
                        // switches to Bullets with a fresh timer.
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_idleWaitTime))
                        {
                            BossState = ValentineState.Bullets;
                        }
                    }
                    break;
                #endregion

                #region bullets
                case ValentineState.Bullets:
                    {
                        floatAround();
                        animate_Body(elapsedTimeMilliseconds, 0, 1, 2);

                        if (attackPhase == 0)
                        {
                            // A player is picked once per attack; setting the timer to 1 stops the
                            // pick from happening again.
                            if (attackTimer <= 0)
                            {
                                GetNewPlayerTarget();
                                attackTimer = 1;
                            }
                            attackTimer += elapsedTimeMilliseconds;

                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(B_Coop_PII._bulletsWarmup))
                            {
                                shotTimer = 0;
                                // Random.Next excludes the maximum, so a volley has from min to
                                // max minus one bullets.
                                shotCounter = Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(B_Coop_PII._bulletsPerVolleyMin), MIRIZODifficultyEngine.GetValue(B_Coop_PII._bulletsPerVolleyMax));
                                // Phase 1 starts right away with shotTimer at 0, so the first
                                // bullet leaves on the next update.
                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                        else if (attackPhase <= MIRIZODifficultyEngine.GetValue(_bulletsVolleyCount))
                        {
                            shotTimer -= elapsedTimeMilliseconds;

                            if (shotTimer <= 0)
                            {
                                // Bullets match the targeted player's reflect type by default;
                                // with the difficulty's unreflectable chance they take the other
                                // player's type instead.
                                ReflectType reflectType = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);
                                if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance()))
                                {
                                    reflectType = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer);
                                }

                                // Bullets leave 70-99 degrees to either side of the aim line, so
                                // they curve into the player.
                                int shotDirectionDeg = Game1.RandomNumber.Next(70, 100);
                                if (MIRIZOUtility.GetRandomBool())
                                {
                                    shotDirectionDeg *= -1;
                                }

                                // The aim line from the hand to the target is turned by the chosen
                                // angle.
                                Vector2 shotDirection = Vector2.Transform(MIRIZOUtility.NormalizedVectorFacingTarget(hand_Position, PlayerTarget.Center), Matrix.CreateRotationZ(MathHelper.ToRadians(shotDirectionDeg)));

                                // Spawned 64 units out along the turned direction, away from her
                                // body.
                                EB_Valentine_HomingBullet b = MIRIZOEntityEngine.MakeGenericEntity<EB_Valentine_HomingBullet>(hand_Position + (shotDirection * 64), Vector2.Zero);
                                b.SetParameters(PlayerTarget, reflectType, shotDirection);

                                shotTimer = Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(B_Coop_PII._bulletsShotCooldownMin), MIRIZODifficultyEngine.GetValue(B_Coop_PII._bulletsShotCooldownMax));
                                shotCounter--;
                            }

                            // At the end of a volley the next one waits the volley cooldown.
                            if (shotCounter <= 0)
                            {
                                // The volley cooldown replaces the last shot's cooldown, and a
                                // fresh bullet count is drawn for the next volley.
                                shotTimer = MIRIZODifficultyEngine.GetValue(B_Coop_PII._bulletsVolleyCooldown);
                                shotCounter = Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(B_Coop_PII._bulletsPerVolleyMin), MIRIZODifficultyEngine.GetValue(B_Coop_PII._bulletsPerVolleyMax));

                                attackPhase++;
                            }
                        }
                        else
                        {
                            attackTimer += elapsedTimeMilliseconds;

                            // attackTimer is still 0 from the warmup step, so this wait is
                            // measured from the last volley.
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(B_Coop_PII._bulletsPostCooldown))
                            {
                                // Back in Idle the wait timer starts again, so attacks repeat
                                // until a shield break interrupts them.
                                BossState = ValentineState.Idle;
                            }
                        }
                    }
                    break;
                #endregion

                #region shield break
                case ValentineState.ShieldBreak:
                    {
                        MIRIZOStyleEngine.Persist();

                        // She slows to a stop over the whole break, closing 10% of her speed each
                        // update.
                        velocity = Vector2.Lerp(velocity, Vector2.Zero, 0.1f * MIRIZOTimeEngine.TimeSpeed);

                        if (attackPhase == 0)
                        {
                            // Holds the stunned body row without animating for the first 750 ms.
                            body_animFrameY = 1;
                            shieldOverlayAlpha = 0;

                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= 750)
                            {
                                MIRIZOAudioEngine.PlaySound("Valentine Shield Break Groan", Center);

                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                        else if (attackPhase == 1)
                        {
                            // At normal time speed the overlay reaches 255 after 26 updates, and
                            // the shake rises with it to 32.
                            shieldOverlayAlpha += 10 * MIRIZOTimeEngine.TimeSpeed;
                            if (shieldOverlayAlpha >= 255)
                            {
                                shieldOverlayAlpha = 255;
                                attackPhase++;
                                attackTimer = 0;
                            }

                            // ShakeIntensity feeds the shake that drawCenter uses.
                            ShakeIntensity = (shieldOverlayAlpha / 255) * 32;
                        }
                        else if (attackPhase == 2)
                        {
                            ShakeIntensity = 32;

                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= 200)
                            {
                                MIRIZOAudioEngine.PlaySound("Valentine Shield Break", Center, 1f, -99f, true);
                                Game1.Camera.Shake(80, 0.925f);
                                ShakeIntensity = 12;

                                // The overlay is cleared at the same moment, so the white flash
                                // ends as the shield bursts.
                                B_Coop_PII.makeShieldExplodeParticles(Center);
                                shieldOverlayAlpha = 0;

                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                        else if (attackPhase == 3)
                        {
                            // The only phase in which she can be damaged.
                            hb_shield.Teleport(new Vector2(-9999));

                            // She can take damage only from this phase until phase 4 sets
                            // invincible back on.
                            invincible = false;
                            animate_Body(elapsedTimeMilliseconds, 0, 3, 1);

                            attackTimer += elapsedTimeMilliseconds;
                            // The window closes on time or when damage reaches the cap; with
                            // maxHealth 300 the cap is 116. A single hit can overshoot it before
                            // the check.
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(B_Coop_PII._shieldBreakDamageWindow) || damageTaken >= MaxDamageSufferedPerRound)
                            {
                                MIRIZOAudioEngine.PlaySound("Valentine Shield Summon", Center);
                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                        else if (attackPhase == 4)
                        {
                            // The shield stays parked and invisible while it gathers, so she is
                            // covered only by invincibility here.
                            invincible = true;
                            hb_shield.Teleport(new Vector2(-9999));

                            shieldFXTimer += elapsedTimeMilliseconds;
                            if (shieldFXTimer >= 62)
                            {
                                Vector2 moveDir = MIRIZOUtility.GetRandomVector2();
                                // Puffs start 160 units out on a random side and, given the speed
                                // of -6, appear to drift inward.
                                B_Coop_PII.MakeBlueSmoke(Center + moveDir * 160, moveDir, -6);
                                shieldFXTimer = 0;
                            }

                            animate_Body(elapsedTimeMilliseconds, 0, 1, 2);
                            Game1.Camera.Shake(20, 0.975f);

                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= 750)
                            {
                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                        else if (attackPhase == 5)
                        {
                            // This phase runs for one update only, then moves on to the final
                            // wait.
                            GameState_Playing.GetInstance().FlashScreen();
                            GameState_Playing.Camera.Shake(80, 0.975f);

                            int numSmokeClouds = 11;
                            Vector2 smokeDirection = Vector2.Zero;
                            for (int n = 0; n < numSmokeClouds; n++)
                            {
                                // Eleven directions 360/11 degrees apart, about 32.7 each,
                                // starting straight up.
                                smokeDirection = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(MathHelper.ToRadians(360f / numSmokeClouds * n)));
                                B_Coop_PII.MakeBlueSmoke(Center + smokeDirection * 48, smokeDirection, Game1.RandomNumber.Next(12, 20));
                            }

                            // Holds one fixed frame of body row 2 during the final wait.
                            body_animFrameX = 2;
                            body_animFrameY = 2;

                            ShakeIntensity = 20;
                            MIRIZOAudioEngine.PlaySound("Valentine Shield Appear", Center, 1f, -99f, true);
                            MIRIZOAudioEngine.PlaySound("Explosion Medium", Center, 0.925f, -99f, true);

                            attackPhase++;
                            attackTimer = 0;
                        }
                        else
                        {
                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= 1000)
                            {
                                // After the burst she waits one second before drifting and
                                // attacking again.
                                BossState = ValentineState.Idle;
                            }
                        }
                    }
                    break;
                #endregion
            }

            // She stays inside the room.
            center.X = MathHelper.Clamp(center.X, BossRoom_MinX + 128, BossRoom_MaxX - 128);
            // The bottom margin is 384 against 128 on the other sides, so she stays well above the
            // floor of the room.
            center.Y = MathHelper.Clamp(center.Y, BossRoom_MinY + 128, BossRoom_MaxY - 384);

            base.Update(elapsedTimeMilliseconds);

            #region animations
            floatOffset = Vector2.Lerp(floatOffset, targetFloatOffset, 0.05f * MIRIZOTimeEngine.TimeSpeed);
            // The float offset eases 5% per update toward a target; once within 8 units a new
            // random target is scaled by 16.
            if ((floatOffset - targetFloatOffset).Length() <= 8)
            {
                targetFloatOffset = MIRIZOUtility.GetRandomVector2() * 16;
            }

            scarf_animTimer += elapsedTimeMilliseconds;
            // 1000 / 32 is integer division, so the six scarf frames advance every 31 ms.
            if (scarf_animTimer >= (1000 / 32))
            {
                scarf_animFrameX++;
                if (scarf_animFrameX > 5) scarf_animFrameX = 0;
                scarf_animTimer = 0;
            }

            shieldAnimTimer += elapsedTimeMilliseconds;
            // The three shield frames advance every 41 ms; the shield and overlay draws both use
            // this row.
            if (shieldAnimTimer >= (1000 / 24))
            {
                shieldAnimFrameY++;
                if (shieldAnimFrameY > 2) shieldAnimFrameY = 0;
                shieldAnimTimer = 0;
            }
            #endregion
        }

        /// <summary>
        /// Moves one frame every 62 ms; out-of-range frames snap to minFrameX.
        /// </summary>
        private void animate_Body(float elapsedTimeMilliseconds, int minFrameX, int maxFrameX, int frameY)
        {
            body_animFrameY = frameY;
            body_animTimer += elapsedTimeMilliseconds;
            if (body_animTimer >= 62)
            {
                body_animFrameX++;
                // When the range changes, a frame left over from the old range shows in the new
                // row until the next tick, then snaps to minFrameX.
                if (body_animFrameX > maxFrameX || body_animFrameX < minFrameX)
                {
                    body_animFrameX = minFrameX;
                }
                body_animTimer = 0;
            }
        }

        #region behaviours
        protected override void onTakeDamage(int damageAmount, Vector2 bulletDirection, int weaponCode)
        {
            MIRIZOAudioEngine.PlaySound("Valentine Get Hit-1", Center);

            base.onTakeDamage(damageAmount, bulletDirection, weaponCode);
            // Added after base handling, so the vulnerable phase sees each hit on its next update.
            damageTaken += damageAmount;
        }

        /// <summary>
        /// The round is over: the second round's intro takes over at her position with both
        /// vehicles, and is registered in her place.
        /// </summary>
        protected override void die(bool killedByPlayer = true)
        {
            // The shield sound and hitbox are cleared first so nothing of the shield stays behind
            // once she is gone.
            loopingCue_shield.Volume = 0;
            hb_shield.Teleport(new Vector2(-9999));

            B_Coop_PII_Intro nextRound = MIRIZOEntityEngine.MakeGenericEntity<B_Coop_PII_Intro>(center, Vector2.Zero);
            nextRound.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
            // Only vehicles still alive are handed on, each with the next round's own target X.
            if (vehicleFront != null && vehicleFront.Alive)
            {
                nextRound.AssignVehicle_Front(vehicleFront, nextRound.FrontVehicle_TargetX);
            }
            if (vehicleBack != null && vehicleBack.Alive)
            {
                nextRound.AssignVehicle_Back(vehicleBack, nextRound.BackVehicle_TargetX);
            }
            // The next round is registered before this one is removed.
            MIRIZOBossEngine.GetInstance().RegisterBoss(nextRound);
            MIRIZOBossEngine.GetInstance().UnregisterBoss(this);

            DismissEnemyBullets();
            // Passes false, whatever killedByPlayer was.
            base.die(false);
        }
        #endregion

        #region draw
        /// <summary>
        /// Shared by her body, scarf and hand position, so all of them shake and float together.
        /// </summary>
        private Vector2 drawCenter { get { return Center + ShakeVector + floatOffset + FlinchVector; } }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // The shield is drawn at its hitbox, so it is not seen while the hitbox is parked.
            spriteBatch.Draw(spriteSheet, hb_shield.Center + floatOffset * 0.5f - ShakeVector,
                            new Rectangle(400, shieldAnimFrameY * 100, 100, 100),
                            Color.White, 0, new Vector2(50, 50), 4, SpriteEffects.None, 0);

            // White overlay over the shield, with alpha from shieldOverlayAlpha and no shake
            // offset.
            spriteBatch.Draw(spriteSheet, hb_shield.Center + floatOffset * 0.5f,
                            new Rectangle(shieldAnimFrameY * 100, 526, 100, 100),
                            new Color((byte)255, (byte)255, (byte)255, (byte)shieldOverlayAlpha),
                            0, new Vector2(50, 50), 4, SpriteEffects.None, 0);

            //Scarf
            spriteBatch.Draw(spriteSheet, drawCenter, new Rectangle(scarf_animFrameX * 32, 7 * 32, 32, 16), Color.White, 0, new Vector2(26, 8), 4, SpriteEffects.None, 0);

            //Body
            spriteBatch.Draw(spriteSheet, drawCenter, new Rectangle(body_animFrameX * 50, 44 + (body_animFrameY * 60), 50, 60), Color.White, 0, new Vector2(25, 30), 4, SpriteEffects.None, 0);

            // Drawn after her own sprites, so whatever the base class draws lands on top.
            base.Draw(spriteBatch);

            if (MIRIZOCheatEngine.DrawHitboxes)
            {
                // Shown only with the hitbox-drawing cheat, to see where the shield hitbox
                // actually sits.
                hb_shield.Draw(spriteBatch);
            }
        }
        #endregion
    }
}
