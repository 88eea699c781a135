/*
 * Two endless-mode enemies live here. The ghost stays hidden until it is well inside the camera
 * view and near a player, fades in over two timed stages, then launches once toward its target at
 * a randomly skewed, speed-scaled velocity, and dies after drifting far off screen. Its blobPhase
 * drives both Update and Draw, so each phase has its own drawing. The laser bot is invincible,
 * glides back and forth between its spawn point and a second point, and keeps a laser bullet it
 * owns aimed along its rotation. It relies on SetParameters being called right after Initialize so
 * that its start point is captured.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II.EndlessMode
{
    public class E_LabGhost : EndlessEnemy
    {
        /// <summary>
        /// Each table holds four values and is read through MIRIZODifficultyEngine.GetValue.
        /// </summary>
        public static int[] _ghostSpawnTime = new int[] { 1250, 1050, 950, 800 };
        public static int[] _chanceOfFast = new int[] { 10, 15, 20, 25 };
        public static int[] _maxGhosts = new int[] { 6, 7, 8, 8 };

        /// <summary>
        /// Length in milliseconds of the first appearing stage, in which only the eyes fade in.
        /// </summary>
        int[] _appearTimeInitial = new int[] { 300, 300, 200, 125 };
        /// <summary>
        /// Length in milliseconds of the second appearing stage, in which the body grows while the
        /// ring shrinks toward it.
        /// </summary>
        int[] _appearTimeExtra = new int[] { 500, 450, 410, 380 };
        /// <summary>
        /// Random.Next excludes its upper bound, so a normal ghost's speed runs from this value up
        /// to one below _moveSpeedMax, for example 6 to 9 with the first entries.
        /// </summary>
        int[] _moveSpeedMin = new int[] { 6, 7, 9, 10 };
        int[] _moveSpeedMax = new int[] { 10, 11, 12, 14 };
        /// <summary>
        /// A fast ghost's speed runs from this value to this value plus 3, for example 14 to 17,
        /// because Next excludes the upper bound.
        /// </summary>
        int[] _moveSpeedFast = new int[] { 14, 15, 16, 18 };

        /// <summary>
        /// Phases advance Waiting, then Appearing, then Active. SetParameters with forceActive
        /// jumps straight to Appearing.
        /// </summary>
        private enum BlobPhase { Waiting, Appearing, Active }
        private BlobPhase blobPhase;
        private float attackTimer;
        private int attackPhase;
        private float appear_ringScale = 4f;
        private float appear_bodyScale = 2f;
        private bool isFast;

        private float animTimer;
        private int animFrameX;
        private int appear_eyesAlpha;
        private int appear_bodyAlpha;
        private int appear_ringAlpha;
        private bool isFacingRight = true;
        /// <summary>
        /// Set only by SetParameters with forceActive. Such ghosts are worth no points, and a kill
        /// by a player is reported to the environment in die.
        /// </summary>
        private bool respawningGhost;

        public E_LabGhost()
        {
            // 88 scaled by 1.25 gives a 110 by 110 collision box.
            Width = (int)((float)88 * scale);
            Height = (int)((float)88 * scale);

            maxHealth = 8;
            damage = 10;
            knockback = 10;
        }

        /// <summary>
        /// A player closer than this, while the ghost is inside the inset view area, starts the
        /// appearance.
        /// </summary>
        int TRIGGER_DISTANCE
        {
            get
            {
                return 1600;
            }
        }

        float scale
        {
            get
            {
                return 1.25f;
            }
        }

        public override int GetDrawOrder()
        {
            return 5750;
        }

        /// <summary>
        /// isFast selects the fast speed table, the yellow tint and the alternate sprite regions.
        /// Initialize resets every field touched here, so this must be called after Initialize or
        /// its settings are lost.
        /// </summary>
        public void SetParameters(bool isFast, bool forceActive = false)
        {
            this.isFast = isFast;
            if (forceActive)
            {
                this.respawningGhost = true;
                this.pointWorth = 0;
                GetNewPlayerTarget();
                blobPhase = BlobPhase.Appearing;
                attackPhase = 0;
                attackTimer = 0f;
            }
        }

        /// <summary>
        /// Returns every per-life field to its Waiting-phase start values, including pointWorth and
        /// the state set by SetParameters.
        /// </summary>
        public override void Initialize()
        {
            pointWorth = PointWorth_EnemyMinor;
            isFast = false;
            respawningGhost = false;
            blobPhase = BlobPhase.Waiting;
            attackPhase = 0;
            attackTimer = 0f;
            // The ghost can neither hit nor be hit until it turns Active.
            ignoreAllCollisions = true;
            alwaysUpdate = false;
            collidesWithTiles = false;
            animTimer = 0f;
            animFrameX = 0;
            appear_eyesAlpha = 0;
            appear_bodyAlpha = 0;
            appear_bodyScale = 2f;
            appear_ringAlpha = 0;
            appear_ringScale = 4f;
            isFacingRight = true;
            base.Initialize();
        }

        SpriteEffects spriteEffects
        {
            get
            {
                if (isFacingRight)
                    return SpriteEffects.None;
                else
                    return SpriteEffects.FlipHorizontally;
            }
        }

        /// <summary>
        /// In the Active sprite row this shifts the fast variant over by 136 pixels, the width of
        /// four 34-pixel frames.
        /// </summary>
        int TextureOffset
        {
            get
            {
                if (isFast)
                    return 1;
                return 0;
            }
        }

        /// <summary>
        /// Tint for the ring and body while appearing. Each Draw rebuilds it with the current
        /// alpha.
        /// </summary>
        Color Appear_BodyColour
        {
            get
            {
                if (isFast)
                    return new Color(255, 223, 118);

                return new Color(233, 107, 255);
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            switch (blobPhase)
            {
                case BlobPhase.Appearing:
                    spriteBatch.Draw(MIRIZOResource.TextureEnemy, Center, new Rectangle(954, 650, 68, 68), new Color(Appear_BodyColour.R, Appear_BodyColour.G, Appear_BodyColour.B, (byte)appear_ringAlpha), 0f, new Vector2(34f, 34f), (appear_ringScale * scale), spriteEffects, 0f);

                    spriteBatch.Draw(MIRIZOResource.TextureEnemy, Center, new Rectangle(682, 850 + (animFrameX * 34), 34, 34), new Color(Appear_BodyColour.R, Appear_BodyColour.G, Appear_BodyColour.B, (byte)appear_bodyAlpha), 0f, new Vector2(17f, 17f), (appear_bodyScale * scale), spriteEffects, 0f);
                    int eyeTextureX = 600;
                    int eyeTextureY = 562;
                    if (isFast)
                    {
                        eyeTextureX = 584;
                        eyeTextureY = 756;
                    }
                    // Eye frames sit in a two-by-two grid. For example, frame 3 gives column 1 and
                    // row 1, and frame 2 gives column 0 and row 1.
                    int unglowingEyeOffsetX = animFrameX % 2;
                    int unglowingEyeOffsetY = animFrameX / 2;

                    // The eyes use a fixed scale of 5 (4 times 1.25) rather than the appear
                    // scales, so only their alpha changes during the fade-in.
                    spriteBatch.Draw(MIRIZOResource.TextureEnemy, Center, new Rectangle(eyeTextureX + (unglowingEyeOffsetX * 34), eyeTextureY + (unglowingEyeOffsetY * 20), 34, 20), new Color(255, 255, 255, (int)appear_eyesAlpha), 0f, new Vector2(17f, 7f), 4f * scale, spriteEffects, 0f);
                    break;
                case BlobPhase.Active:
                    // Active frames sit 34 pixels apart in one row, and FlinchVector shifts the
                    // sprite when the ghost is hit.
                    spriteBatch.Draw(MIRIZOResource.TextureEnemy, Center + FlinchVector, new Rectangle(650 + (TextureOffset * 136) + (animFrameX * 34), 736, 34, 34), Color.White, 0f, new Vector2(17f, 17f), 4f * scale, spriteEffects, 0f);
                    break;
            }
            base.Draw(spriteBatch);
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            switch (blobPhase)
            {
                case BlobPhase.Waiting:
                    ignoreAllCollisions = true;
                    alwaysUpdate = false;
                    // The ghost is triggered only when its centre is at least 192 units inside
                    // every edge of the view, so it appears on screen rather than at the border.
                    if (Center.X > Game1.Camera.ViewArea.Left + 192 && Center.X < Game1.Camera.ViewArea.Right - 192 && Center.Y > Game1.Camera.ViewArea.Top + 192 && Center.Y < Game1.Camera.ViewArea.Bottom - 192)
                    {
                        // In co-op either player being close enough is sufficient.
                        if ((Game1.Player.Center - Center).Length() < TRIGGER_DISTANCE || (Game1.IsCoop && (Game1.PlayerTwo.Center - Center).Length() < TRIGGER_DISTANCE))
                        {
                            // The target is picked once here and kept for the rest of this life,
                            // including the launch direction.
                            GetNewPlayerTarget();
                            blobPhase = BlobPhase.Appearing;
                            attackPhase = 0;
                            attackTimer = 0;
                        }
                    }
                    break;
                case BlobPhase.Appearing:
                    ignoreAllCollisions = true;
                    alwaysUpdate = false;
                    // Facing changes only when the target is fully past the ghost's left or right
                    // edge, so a target inside its horizontal span keeps the current facing.
                    if (PlayerTarget.Center.X < MinX)
                    {
                        isFacingRight = false;
                    }
                    if (PlayerTarget.Center.X > MaxX)
                    {
                        isFacingRight = true;
                    }

                    if (attackPhase == 0)
                    {
                        attackTimer += elapsedTimeMilliseconds;

                        float timeRatio = attackTimer / MIRIZODifficultyEngine.GetValue(_appearTimeInitial);

                        // The factor 1.5 makes the eyes reach full alpha at two thirds of the
                        // stage. For example, with a 300 ms stage, 200/300 × 255 × 1.5 = 255 at
                        // 200 ms.
                        appear_eyesAlpha = (int)MathHelper.Clamp(timeRatio * 255f * 1.5f, 0f, 255f);

                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_appearTimeInitial))
                        {
                            appear_eyesAlpha = 255;
                            appear_bodyAlpha = 0;
                            appear_bodyScale = 2;
                            appear_ringAlpha = 0;
                            // The ring starts at 6 so the Lerp in the next stage begins where this
                            // leaves it.
                            appear_ringScale = 6;

                            attackTimer = 0;
                            attackPhase++;
                        }
                    }
                    else
                    {
                        appear_eyesAlpha = 255;

                        attackTimer += elapsedTimeMilliseconds;
                        float timeRatio = attackTimer / MIRIZODifficultyEngine.GetValue(_appearTimeExtra);

                        // Body and ring alpha cap at 192. With a 500 ms stage the cap is reached
                        // at about 376 ms, while the scales keep interpolating until the end.
                        appear_bodyAlpha = (int)MathHelper.Clamp(timeRatio * 255f, 0f, 192f);
                        appear_bodyScale = MathHelper.Lerp(2, 4, timeRatio);
                        appear_ringAlpha = (int)MathHelper.Clamp(timeRatio * 255f, 0f, 192f);
                        appear_ringScale = MathHelper.Lerp(6f, 2, timeRatio);

                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_appearTimeExtra))
                        {
                            // These final values overwrite the Lerp results, so a ratio slightly
                            // above 1 on the last frame leaves no overshoot.
                            appear_ringAlpha = 0;
                            appear_ringScale = 6;
                            appear_bodyAlpha = 192;
                            appear_bodyScale = 4;

                            // The Active phase counts this down, giving a 64 ms pause before the
                            // launch.
                            attackTimer = 64f;

                            MIRIZOAudioEngine.PlaySound("LabGhost Appear", Center);

                            blobPhase = BlobPhase.Active;
                            attackPhase = 0;
                        }
                    }
                    break;
                case BlobPhase.Active:
                    ignoreAllCollisions = false;
                    alwaysUpdate = true;
                    // After the launch attackTimer is set to 0, so this block runs only once per
                    // appearance and the velocity is never re-aimed here.
                    if (attackTimer > 0)
                    {
                        attackTimer -= elapsedTimeMilliseconds;

                        if (attackTimer <= 0f)
                        {
                            // The direction to the target is rotated by a random whole number of
                            // degrees from -12 to 12.
                            velocity = Vector2.Transform(MIRIZOUtility.NormalizedVectorFacingTarget(Center, PlayerTarget.Center),
                                    Matrix.CreateRotationZ(MathHelper.ToRadians(Game1.RandomNumber.Next(-12, 13))));

                            if (isFast)
                            {
                                velocity *= Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_moveSpeedFast), MIRIZODifficultyEngine.GetValue(_moveSpeedFast) + 4);
                            }
                            else
                            {
                                velocity *= Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_moveSpeedMin), MIRIZODifficultyEngine.GetValue(_moveSpeedMax));
                            }
                            attackTimer = 0;
                        }
                    }

                    // Once the ghost is more than 256 units past any view edge it is flagged dead
                    // directly, without die, so no sound, particles or respawn alert occur.
                    if (Center.X > Game1.Camera.ViewArea.Right + 256 || Center.X < Game1.Camera.ViewArea.Left - 256 || Center.Y > Game1.Camera.ViewArea.Bottom + 256 || Center.Y < Game1.Camera.ViewArea.Top - 256)
                    {
                        this.alive = false;
                    }
                    break;
            }

            base.Update(elapsedTimeMilliseconds);

            animTimer += elapsedTimeMilliseconds;
            // Frames advance every 62 ms and cycle through 0 to 3. The eyes and the body animation
            // share this counter.
            if (animTimer >= 62f)
            {
                animFrameX++;
                if (animFrameX > 3)
                    animFrameX = 0;
                animTimer = 0f;
            }
        }

        protected override void die(bool killedByPlayer = true)
        {
            MIRIZOAudioEngine.PlaySound("Small Blob Die", Center);
            MakeDeathParticles(Center, isFast);
            // Only a respawning ghost killed by a player alerts the environment. Other deaths
            // still play the sound and make particles.
            if (respawningGhost)
            {
                if (killedByPlayer)
                {
                    MIRIZOEndlessModeEngine.CurrentEnvironment.Alert_KilledRespawningEnemy(EndlessEnvironment.EndlessRespawningEnemyType.Ghost);
                }
            }
            base.die(killedByPlayer);
        }

        /// <summary>
        /// Static, so the three death bits can be spawned without a ghost instance. isFast picks
        /// the alternate bit sprite.
        /// </summary>
        public static void MakeDeathParticles(Vector2 center, bool isFast)
        {
            int texturePointX = 670;
            int texturePointY = 0;

            if (isFast)
            {
                texturePointX = 662;
                texturePointY = 485;
            }

            Vector2 bitVector = Vector2.Zero;
            for (int i = 0; i < 3; i++)
            {
                bitVector = MIRIZOUtility.GetRandomVector2(30, 120);
                // Flipping X half the time scatters the bits to either side.
                if (MIRIZOUtility.GetRandomBool()) bitVector.X *= -1;

                // Each bit starts 24 times its vector away from the centre and moves at 7 to 13
                // times that vector.
                MIRIZOParticleEngine.GetInstance().MakeParticle(center + (bitVector * 24), bitVector * Game1.RandomNumber.Next(7, 14), 1.25f,
                    new Rectangle(texturePointX, texturePointY, 30, 30), null, Color.White, 255, 0f, 0f, 0f, Game1.RandomNumber.Next(30, 50) * .1f, 1f,
                    Game1.RandomNumber.Next(22, 27), 3, true);
            }
        }
    }

    /// <summary>
    /// Invincible, unreflectable moving emitter that patrols between two points while carrying its
    /// own laser.
    /// </summary>
    public class E_LabLaserBot_Patrol : EndlessEnemy
    {
        Vector2 targetPos_current = Vector2.Zero;
        /// <summary>
        /// Maximum movement per step, replaced by SetParameters.
        /// </summary>
        int MOVE_SPEED = 4;
        /// <summary>
        /// targetPos1 is the spawn centre and targetPos2 the far end. targetPos_current is
        /// whichever endpoint the bot is heading to.
        /// </summary>
        Vector2 targetPos1 = Vector2.Zero;
        Vector2 targetPos2 = Vector2.Zero;

        int animFrameX;
        float animTimer;
        float attackTimer;
        float rotationDeg = 180f;

        /// <summary>
        /// Owned by this bot. It is created in Initialize, re-aimed every Update and killed in
        /// KillMe.
        /// </summary>
        EnemyBullet_Laser laserBullet;
        ReflectType LaserColour;

        public E_LabLaserBot_Patrol()
        {
            Width = 208;
            Height = 208;

            // Health is irrelevant in practice because invincible is set.
            maxHealth = 9999;
            damage = 10;
            knockback = 10;

            invincible = true;
            alwaysUpdate = true;
            collidesWithTiles = false;
        }

        public override void Initialize()
        {
            rotationDeg = 180f;
            attackTimer = 0f;
            LaserColour = ReflectType.Purple;

            // The bot itself cannot be reflected, while LaserColour sets the laser's reflect type.
            this.ReflectType = ReflectType.Unreflectable;

            // Each Initialize creates a fresh laser parked far off screen until it is first fired.
            laserBullet = MIRIZOEntityEngine.MakeGenericEntity<EnemyBullet_Laser>(new Vector2(-9999));
            base.Initialize();
        }

        float RotationDeg
        {
            get
            {
                return rotationDeg;
            }
        }

        /// <summary>
        /// MUST BE CALLED IMMEDIATELY AFTER INITIALIZE
        /// </summary>
        public void SetParameters(int rotationDeg, ReflectType laserColour, Vector2 targetPos2, int moveSpeed)
        {
            this.rotationDeg = rotationDeg;
            this.LaserColour = laserColour;
            // The spawn point is read from Center, so the bot must already be positioned when this
            // runs. The bot then heads to targetPos2 first.
            targetPos1 = Center;
            this.targetPos2 = targetPos2;
            this.MOVE_SPEED = moveSpeed;
            targetPos_current = this.targetPos2;
        }

        int TextureOffsetY
        {
            get
            {
                if (this.LaserColour == ReflectType.Yellow)
                    return 1;
                return 0;
            }
        }

        Vector2 laserOrigin
        {
            get
            {
                // 112 units (28 × 4) from the centre along the rotated up vector. Rotation 0
                // points up (negative Y), and the default 180 points down.
                return Center + Vector2.Transform(new Vector2(0f, -28 * 4), Matrix.CreateRotationZ(MathHelper.ToRadians(RotationDeg)));
            }
        }

        Vector2 laserDirection
        {
            get
            {
                return Vector2.Transform(new Vector2(0f, -1), Matrix.CreateRotationZ(MathHelper.ToRadians(RotationDeg)));                   
            }
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            // Beyond twice the view width from the camera centre the laser is stopped. Otherwise
            // it is re-fired whenever it is not firing, so it restarts on its own when the bot
            // comes back into range.
            if ((Game1.Camera.Center - Center).Length() > Game1.Camera.ViewArea.Width*2)
            {
                laserBullet.ForceStopImmediate();
            }
            else if (this.laserBullet.State != EnemyBullet_Laser.LaserState.Firing)
                this.laserBullet.Fire(laserOrigin, laserDirection, LaserColour, 0, 0, 0);

            // Moves 15% of the remaining distance, capped at MOVE_SPEED. For example, 100 units
            // away gives 15, capped to 4, so easing only shows within about 27 units (4 / 0.15) of
            // the target.
            Vector2 moveVector = Vector2.Lerp(Center, targetPos_current, .15f) - Center;

            if (moveVector.Length() > MOVE_SPEED)
            {
                moveVector = MIRIZOUtility.SafeNormalize(moveVector) * MOVE_SPEED;
            }

            center += moveVector * MIRIZOTimeEngine.TimeSpeed;

            // After the bot stays within MOVE_SPEED of its target for 100 ms, it switches to the
            // other endpoint.
            if ((Center - targetPos_current).Length() < MOVE_SPEED)
            {
                attackTimer += elapsedTimeMilliseconds;
                if (attackTimer >= 100f)
                {
                    // If both endpoints coincide, this keeps choosing targetPos2 and the bot stays
                    // put.
                    if ((targetPos_current - targetPos1).Length() < MOVE_SPEED)
                        targetPos_current = targetPos2;
                    else
                        targetPos_current = targetPos1;
                    attackTimer = 0f;
                }
            }
            else
            {
                // The timer resets while travelling, so the dwell time is counted only after
                // arrival.
                attackTimer = 0f;
            }

            base.Update(elapsedTimeMilliseconds);

            animTimer += elapsedTimeMilliseconds;
            // Frames advance every 41 ms, and the check below wraps them to 0 after frame 2.
            if (animTimer >= 41f)
            {
                animFrameX++;
                animTimer = 0f;
            }
            if (animFrameX < 0 || animFrameX > 2)
                animFrameX = 0;

            // Updated after moving so the beam follows this frame's position and rotation.
            this.laserBullet.LaserOrigin = laserOrigin;
            this.laserBullet.LaserDirection = laserDirection;
        }

        /// <summary>
        /// Kills the owned laser as well, so it does not remain after the bot is gone.
        /// </summary>
        public override void KillMe()
        {
            this.laserBullet.KillMe();
 	        base.KillMe();
        }

        Vector2 bodyDrawPos
        {
            get
            {
                // The body is drawn 52 units forward along the rotation and the cover 60 units
                // behind, both at scale 4.
                return Center + Vector2.Transform(new Vector2(0f, -13 * 4), Matrix.CreateRotationZ(MathHelper.ToRadians(RotationDeg)));
            }
        }

        Vector2 coverDrawPos
        {
            get
            {
                return Center + Vector2.Transform(new Vector2(0f, 15 * 4), Matrix.CreateRotationZ(MathHelper.ToRadians(RotationDeg)));
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(MIRIZOResource.TextureEnemy, bodyDrawPos, new Rectangle(760, 940 + (TextureOffsetY * 42), 66, 42), Color.White, MathHelper.ToRadians(RotationDeg), new Vector2(33, 21), 4f, SpriteEffects.None, 0f);

            spriteBatch.Draw(MIRIZOResource.TextureEnemy, coverDrawPos, new Rectangle(826 + (animFrameX * 66), 948 + (TextureOffsetY * 38), 66, 38), Color.White, MathHelper.ToRadians(RotationDeg), new Vector2(33, 19), 4f, SpriteEffects.None, 0f);

            base.Draw(spriteBatch);
        }
    }


}
