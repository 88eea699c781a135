/*
 * Plays a scripted boss intro in which twelve decorative mines fly in around a core that closes
 * its eye, snap onto it, and then the eye opens before the real B_WarshipCore_PII boss is spawned.
 * Update steps an introPhase counter from 0 to 4 and uses one shared millisecond timer,
 * introTimer, to hold each phase before advancing. Most phases ease the core toward a resting
 * point and angle and move each mine toward its own random target. Initialize must fill
 * fakeMineList before setAnimations indexes it, and SetBossRoomDimensions calls setAnimations
 * again once the room bounds exist. In the last phase the real boss is created with the same room
 * bounds and registered, and the intro calls die(false).
 */
namespace Bleed_II
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using System.Collections.Generic;

    public class B_WarshipCore_PII_Intro : Boss
    {
        // Resources
        private Texture2D spriteSheet;

        /// <summary>
        /// Counts milliseconds between smoke puffs and is reset to zero each time it reaches 50, so
        /// phases 0 to 2 emit about one puff every 50 ms.
        /// </summary>
        private float vulnerableFXTimer;
        /// <summary>
        /// Holds exactly twelve entries after Initialize. This list and the two target lists below
        /// are matched by index, one mine per 30-degree slot around the core.
        /// </summary>
        private List<fakeMine> fakeMineList = new List<fakeMine>();
        /// <summary>
        /// Target positions and rotations are read only in phases 0 and 1, and setAnimations
        /// rebuilds both lists together.
        /// </summary>
        private List<Vector2> fakeMineTargetPositionList = new List<Vector2>();
        private List<float> fakeMineTargetRotationRadList = new List<float>();
        /// <summary>
        /// Moves from 0 to 4, one increment per finished phase, and ReadyToStartBossMusic reports
        /// true from phase 4 on.
        /// </summary>
        private int introPhase;
        /// <summary>
        /// Cleared to zero on every phase change. Phase 0 also sets it to 1 as a one-shot flag so
        /// the eye-close sound plays only once.
        /// </summary>
        private float introTimer;
        private float rotationRad;
        /// <summary>
        /// Clamped to the range 0.6 to 1.0 at the end of every Update. Phase 0 pushes it toward 1
        /// and the last phase pulls it back to 0.6.
        /// </summary>
        private float eyelidClosedAmount;

        public B_WarshipCore_PII_Intro()
            : base()
        {
            this.Width = 256;
            this.Height = 256;
            this.weight = 0;

            this.maxHealth = 9999;

            this.ignoreAllCollisions = true;
            this.collidesWithEntities = false;
            this.collidesWithTiles = false;
        }

        #region LOAD AND SETUP METHODS

        /// <summary>
        /// Load persistent resources like sounds and images.
        /// </summary>
        protected override void loadContent()
        {
            this.spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/5_warshipCore");

            base.loadContent();
        }

        public override void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
        {
            base.SetBossRoomDimensions(minX, maxX, minY, maxY);

            // Both tank anchors sit 256 px above the center and 520 px to either side, because
            // (±130, -64) is scaled by 4. setAnimations indexes twelve mines, so this relies on
            // Initialize having filled the list.
            this.setAnimations((this.Center + (new Vector2(-130f, -64f) * 4f)), (this.Center + (new Vector2(130f, -64f) * 4f)));
        }

        private void setAnimations(Vector2 leftTank, Vector2 rightTank)
        {
            //RANDOMIZE POSITIONS

            // Randomize position of left tank
            for (int i = 0; i < 6; i++)
            {
                // Each mine starts in a random direction from its tank, at a distance factor of 40
                // to 159, since the upper bound of Next is exclusive. Mines 0 to 5 gather at the
                // left tank and 6 to 11 at the right.
                this.fakeMineList[i].Center = leftTank + MIRIZOUtility.GetRandomVector2() * Game1.RandomNumber.Next(40, 160);
            }

            // Randomize position of right tank
            for (int i = 6; i < 12; i++)
            {
                this.fakeMineList[i].Center = rightTank + MIRIZOUtility.GetRandomVector2() * Game1.RandomNumber.Next(40, 160);
            }

            this.fakeMineTargetPositionList.Clear();
            this.fakeMineTargetRotationRadList.Clear();

            for (int i = 0; i < 12; i++)
            {
                // Each target is mine i's slot on a ring of radius 512 to 1023 around the resting
                // pose, plus a GetRandomVector2 offset scaled by -256 to 255. A negative factor
                // flips that offset's direction.
                this.fakeMineTargetPositionList.Add(this.GetMinePotentialPosition(i, this.CORE_RESTING_LOCATION, this.CORE_RESTING_ROTATION_RAD, Game1.RandomNumber.Next(512, 1024)) + MIRIZOUtility.GetRandomVector2() * Game1.RandomNumber.Next(-256, 256));
                // The target angle is the current angle plus -640 to 639 degrees, so a mine can
                // spin nearly two full turns while it settles.
                this.fakeMineTargetRotationRadList.Add(this.fakeMineList[i].RotationRad + MathHelper.ToRadians(Game1.RandomNumber.Next(-640, 640)));
            }
        }

        /// <summary>
        /// Puts the mine ring 10% beyond the core's Radius.
        /// </summary>
        private float MINE_OFFSET_FROM_CORE { get { return this.Radius * 1.1f; } }

        private Vector2 GetMineDefaultPosition(int mineIndex)
        {
            // Slot i lies 30*i degrees past the core rotation, starting straight up at (0, -r).
            // With rotation 0, mine 3 is turned 90 degrees to (r, 0), directly right of the
            // center, and all twelve slots together cover 360 degrees.
            return this.Center + Vector2.Transform(new Vector2(0f, -this.MINE_OFFSET_FROM_CORE), Matrix.CreateRotationZ(MathHelper.ToRadians(30f) * mineIndex + this.rotationRad));
        }

        private Vector2 GetMinePotentialPosition(int mineIndex, Vector2 corePosition, float coreRotationRad, float mineOffset)
        {
            // Uses the same slot geometry as GetMineDefaultPosition, but with a chosen center,
            // rotation and radius, so targets can be placed around the resting pose before the
            // core arrives there.
            return corePosition + Vector2.Transform(new Vector2(0f, -mineOffset), Matrix.CreateRotationZ(MathHelper.ToRadians(30f) * mineIndex + coreRotationRad));
        }

        private float GetMineDefaultRotationRad(int mineIndex)
        {
            // Matches the slot angle, so each mine's sprite turns with its slot as the core
            // rotates.
            return this.rotationRad + MathHelper.ToRadians(30f) * mineIndex;
        }

        private Vector2 CORE_RESTING_LOCATION
        {
            // Returns the point 60% across and 55% down the room. For a room spanning x 0 to 1000
            // and y 0 to 800, that is (600, 440).
            get { return new Vector2(MathHelper.Lerp((float)this.BossRoom_MinX, (float)this.BossRoom_MaxX, 0.6f), MathHelper.Lerp((float)this.BossRoom_MinY, (float)this.BossRoom_MaxY, 0.55f)); }
        }

        private float CORE_RESTING_ROTATION_RAD
        {
            // The core turns toward 205 degrees during phases 0 to 2. The final phase lerps
            // rotationRad back toward 0 numerically.
            get { return MathHelper.ToRadians(205); }
        }

        public override void Initialize()
        {
            this.vulnerableFXTimer = 0f;

            // Clearing before adding twelve keeps the count at twelve however many times
            // Initialize runs.
            this.fakeMineList.Clear();
            for (int i = 0; i < 12; i++)
            {
                this.fakeMineList.Add(new fakeMine());
            }

            this.eyelidClosedAmount = 0f;

            this.rotationRad = 0;

            this.introPhase = 0;
            this.introTimer = 0f;

            // The first placement uses the camera view's top corners as tank anchors. At this
            // point CORE_RESTING_LOCATION reads whatever room bounds are already set.
            this.setAnimations(new Vector2(Game1.Camera.ViewArea.Left, Game1.Camera.ViewArea.Top), new Vector2(Game1.Camera.ViewArea.Right, Game1.Camera.ViewArea.Top));

            base.Initialize();
        }

        #endregion LOAD AND SETUP METHODS

        public bool ReadyToStartBossMusic
        {
            get { return this.introPhase >= 4; }
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            MIRIZOStyleEngine.Persist();

            if (this.introPhase <= 2)
            {
                this.vulnerableFXTimer += elapsedTimeMilliseconds;
                if (this.vulnerableFXTimer >= 50f)
                {
                    // Pick a random mine
                    int mineIndex = Game1.RandomNumber.Next(0, 12);

                    // Uses the same formula as GetMineDefaultPosition, so smoke appears at a slot
                    // on the ring and not where the fake mine currently is.
                    Vector2 minePosition = this.Center + Vector2.Transform(new Vector2(0f, -this.Radius * 1.1f), Matrix.CreateRotationZ(MathHelper.ToRadians(30f) * mineIndex + this.rotationRad));

                    // The puff's velocity points from the core center out through the slot, with a
                    // speed factor of 2 to 9.
                    B_WarshipCore_PII.MakeParticle_ColouredSmoke(minePosition, MIRIZOUtility.NormalizedVectorFacingTarget(this.Center, minePosition) * Game1.RandomNumber.Next(2, 10), 255, 0f, 1f);

                    this.vulnerableFXTimer = 0f;
                }
            }

            // College the central core pieces

            if (this.introPhase == 0)
            {
                if (this.introTimer <= 0)
                {
                    this.introTimer = 1f;
                    MIRIZOAudioEngine.PlaySound("Warship Core Phase B Eye Close", this.Center, 1, -99, false);
                }

                // Each frame closes 6% of the remaining gap, scaled by TimeSpeed, so the core
                // approaches but never lands exactly. That is why the distance check below is
                // needed.
                this.center = Vector2.Lerp(this.Center, this.CORE_RESTING_LOCATION, 0.06f * MIRIZOTimeEngine.TimeSpeed);
                this.rotationRad = MathHelper.Lerp(this.rotationRad, this.CORE_RESTING_ROTATION_RAD, 0.05f * MIRIZOTimeEngine.TimeSpeed);

                // Move bombs really quickly too
                for (int mineIndex = 0; mineIndex < 12; mineIndex++)
                {
                    // Each mine uses its own LerpAmount of 0.03 to 0.059, so the mines arrive at
                    // different times. Rotation eases at half that rate.
                    this.fakeMineList[mineIndex].Center = Vector2.Lerp(this.fakeMineList[mineIndex].Center, this.fakeMineTargetPositionList[mineIndex], this.fakeMineList[mineIndex].LerpAmount * MIRIZOTimeEngine.TimeSpeed);
                    this.fakeMineList[mineIndex].RotationRad = MathHelper.Lerp(this.fakeMineList[mineIndex].RotationRad, this.fakeMineTargetRotationRadList[mineIndex], this.fakeMineList[mineIndex].LerpAmount * 0.5f * MIRIZOTimeEngine.TimeSpeed);
                }

                // Close eye
                this.eyelidClosedAmount += 0.01f * MIRIZOTimeEngine.TimeSpeed;

                this.ShakeIntensity = 6f;

                Vector2 distance = this.Center - this.CORE_RESTING_LOCATION;
                // Once the core is within 4 px (scaled by TimeSpeed), the timer runs. It already
                // holds 1 from the sound flag, so the hold lasts about 499 ms before phase 1.
                if (distance.Length() < 4f * MIRIZOTimeEngine.TimeSpeed)
                {
                    this.introTimer += elapsedTimeMilliseconds;
                    if (this.introTimer >= 500f)
                    {
                        this.introPhase++;
                        this.introTimer = 0f;
                    }
                }
            }

            // Jam all the bombs into the core!
            else if (this.introPhase == 1)
            {
                this.center = Vector2.Lerp(this.Center, this.CORE_RESTING_LOCATION, 0.06f * MIRIZOTimeEngine.TimeSpeed);
                this.rotationRad = MathHelper.Lerp(this.rotationRad, this.CORE_RESTING_ROTATION_RAD, 0.05f * MIRIZOTimeEngine.TimeSpeed);

                // Move bombs really quickly too
                for (int mineIndex = 0; mineIndex < 12; mineIndex++)
                {
                    this.fakeMineList[mineIndex].Center = Vector2.Lerp(this.fakeMineList[mineIndex].Center, this.fakeMineTargetPositionList[mineIndex], this.fakeMineList[mineIndex].LerpAmount * MIRIZOTimeEngine.TimeSpeed);
                    this.fakeMineList[mineIndex].RotationRad = MathHelper.Lerp(this.fakeMineList[mineIndex].RotationRad, this.fakeMineTargetRotationRadList[mineIndex], this.fakeMineList[mineIndex].LerpAmount * 0.5f * MIRIZOTimeEngine.TimeSpeed);
                }

                // Shake
                this.introTimer += elapsedTimeMilliseconds;

                float timeToStart = 600f;
                // Shake grows linearly with time. At 300 of 600 ms the body shake is 10 and the
                // camera shake 6, and they reach 20 and 12 at the switch, the same values phase 2
                // holds.
                this.ShakeIntensity = (this.introTimer / timeToStart) * 20f;
                Game1.Camera.Shake((this.introTimer / timeToStart) * 12f, 0.95f);

                // Serious corrupted sound effect gonna happen.
                if (this.introTimer >= timeToStart)
                {
                    MIRIZOAudioEngine.PlaySound("Warship Core Phase B Bomb Turn", this.Center, 1, -99, false);
                    this.introPhase++;
                    this.introTimer = 0f;
                }
            }

            // Straighten frame
            else if (this.introPhase == 2)
            {
                this.center = Vector2.Lerp(this.Center, this.CORE_RESTING_LOCATION, 0.06f * MIRIZOTimeEngine.TimeSpeed);
                this.rotationRad = MathHelper.Lerp(this.rotationRad, this.CORE_RESTING_ROTATION_RAD, 0.05f * MIRIZOTimeEngine.TimeSpeed);

                this.ShakeIntensity = 20f;
                Game1.Camera.Shake(12f, 0.95f);

                bool minesLinedUp = true;
                for (int mineIndex = 0; mineIndex < 12; mineIndex++)
                {
                    // Rotations ease 15% per frame toward their slot angles while positions stay
                    // where phase 1 left them. The slot angle moves too, because rotationRad is
                    // still easing.
                    this.fakeMineList[mineIndex].RotationRad = MathHelper.Lerp(this.fakeMineList[mineIndex].RotationRad, this.GetMineDefaultRotationRad(mineIndex), 0.15f * MIRIZOTimeEngine.TimeSpeed);

                    // Every mine must be within 2 degrees (scaled by TimeSpeed) of its slot angle.
                    // After that, a 100 ms hold ends the phase.
                    if (Math.Abs(this.fakeMineList[mineIndex].RotationRad - this.GetMineDefaultRotationRad(mineIndex)) > MathHelper.ToRadians(2f) * MIRIZOTimeEngine.TimeSpeed)
                    {
                        minesLinedUp = false;
                    }
                }

                if (minesLinedUp == true)
                {
                    this.introTimer += elapsedTimeMilliseconds;
                    if (this.introTimer >= 100f)
                    {
                        MIRIZOAudioEngine.PlaySound("Warship Core Phase B Bomb fly towards Eye", this.Center, 1, -99, false);
                        this.introTimer = 0f;
                        this.introPhase++;
                    }
                }
            }

            else if (this.introPhase == 3)
            {
                bool mineAttachedToCore = true;
                float MINE_SPEED = 50f;
                // The capture radius is 1.1 times the ring radius, or 1.21 * Radius. Any mine
                // inside it counts as attached.
                float minDistance = this.MINE_OFFSET_FROM_CORE * 1.1f;

                Vector2 destination = Vector2.Zero;

                for (int mineIndex = 0; mineIndex < 12; mineIndex++)
                {
                    destination = this.GetMineDefaultPosition(mineIndex);

                    Vector2 dist = this.fakeMineList[mineIndex].Center - this.Center;
                    if (dist.Length() > minDistance)
                    {
                        mineAttachedToCore = false;
                        // A mine moves straight toward its slot at 50 px per frame, scaled by
                        // TimeSpeed. On the frame it crosses the capture radius it snaps to the
                        // slot with shake and sound, which absorbs any overshoot. The flag is
                        // still false that frame, so the 400 ms hold starts on the next frame.
                        this.fakeMineList[mineIndex].Center += MIRIZOUtility.NormalizedVectorFacingTarget(this.fakeMineList[mineIndex].Center, destination) * MINE_SPEED * MIRIZOTimeEngine.TimeSpeed;

                        dist = this.fakeMineList[mineIndex].Center - this.Center;
                        if (dist.Length() <= minDistance)
                        {
                            // SHAKE THINGS!!!!!
                            Game1.Camera.Shake(32f, 0.925f);
                            this.fakeMineList[mineIndex].Center = destination;
                            MIRIZOAudioEngine.PlaySound("Warship Core Phase B Bomb Attach to Eye", this.fakeMineList[mineIndex].Center, 1, -99, true);
                        }
                    }
                }

                if (mineAttachedToCore == true)
                {
                    this.introTimer += elapsedTimeMilliseconds;

                    // Open Eye

                    if (this.introTimer >= 400f)
                    {
                        Game1.Camera.Shake(48f, 0.98f);
                        MIRIZOAudioEngine.PlaySound("Warship Core Phase B Eye Open", this.Center, 1, -99, true);
                        this.introPhase++;
                        this.introTimer = 0f;
                    }
                }

                else
                {
                    this.ShakeIntensity = 20f;
                    Game1.Camera.Shake(12f, 0.95f);
                }
            }

            // Eye opens
            else
            {
                // The eye opens at 0.02 per frame, twice the closing rate, and the clamp after
                // base.Update stops it at 0.6.
                this.eyelidClosedAmount -= 0.02f * MIRIZOTimeEngine.TimeSpeed;

                Vector2 destination = new Vector2(this.BossRoom_CenterX, this.BossRoom_CenterY);
                // The core now eases 10% per frame toward the room center and back to rotation 0.
                this.center = Vector2.Lerp(this.Center, destination, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                this.rotationRad = MathHelper.Lerp(this.rotationRad, 0.0f, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                for (int i = 0; i < 12; i++)
                {
                    // Mines are set directly to their slots each frame, so they stay fixed to the
                    // moving core.
                    this.fakeMineList[i].Center = this.GetMineDefaultPosition(i);
                    this.fakeMineList[i].RotationRad = this.GetMineDefaultRotationRad(i);
                }

                Vector2 distance = this.Center - destination;
                // The core must be within 2 px of the room center, then hold 500 ms before the
                // handover.
                if (distance.Length() < 2f * MIRIZOTimeEngine.TimeSpeed)
                {
                    this.introTimer += elapsedTimeMilliseconds;
                    if (this.introTimer >= 500f)
                    {
                        // The real boss is created at this core's final position and given the
                        // same room bounds before it is registered.
                        B_WarshipCore_PII spawnedBoss = MIRIZOEntityEngine.MakeGenericEntity<B_WarshipCore_PII>(this.Center, Vector2.Zero);
                        spawnedBoss.SetBossRoomDimensions(this.BossRoom_MinX, this.BossRoom_MaxX, this.BossRoom_MinY, this.BossRoom_MaxY);

                        MIRIZOBossEngine.GetInstance().RegisterBoss(spawnedBoss);
                        this.die(false);
                    }
                }
            }

            base.Update(elapsedTimeMilliseconds);

            // Runs after every phase branch, so no phase can leave the closure outside 0.6 to 1.0.
            this.eyelidClosedAmount = MathHelper.Clamp(this.eyelidClosedAmount, 0.6f, 1.0f);

        }

        private int eyelidDrawOffset
        {
            // Gives the eyelid crop size in texels, truncated. A closure of 0.6 gives 21 and 1.0
            // gives 35.
            get { return (int)(35 * this.eyelidClosedAmount); }
        }

        private Vector2 eyelidTL_Position
        {
            // Each eyelid corner sits 128 px (32 * 4) along both axes from the center and turns
            // with the core.
            get { return this.Center + Vector2.Transform(new Vector2(-32f, -32f) * 4, Matrix.CreateRotationZ(this.rotationRad)); }
        }

        private Vector2 eyelidTR_Position
        {
            get { return this.Center + Vector2.Transform(new Vector2(32f, -32f) * 4, Matrix.CreateRotationZ(this.rotationRad)); }
        }

        private Vector2 eyelidBL_Position
        {
            get { return this.Center + Vector2.Transform(new Vector2(-32f, 32f) * 4, Matrix.CreateRotationZ(this.rotationRad)); }
        }

        private Vector2 eyelidBR_Position
        {
            get { return this.Center + Vector2.Transform(new Vector2(32f, 32f) * 4, Matrix.CreateRotationZ(this.rotationRad)); }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Mines are drawn first, so the body, eyelids and iris cover them.
            foreach (var mine in this.fakeMineList)
            {
                mine.Draw(spriteBatch, this.spriteSheet);
            }

            //// Draw the central body
            spriteBatch.Draw(this.spriteSheet, this.Center + this.ShakeVector, new Rectangle(478, 316, 52, 52), Color.White, 0.0f, new Vector2(52, 52) / 2, 4f, SpriteEffects.None, 0f);

            //// Draw the eyelids
            spriteBatch.Draw(this.spriteSheet, this.eyelidTL_Position + this.ShakeVector, new Rectangle(513 - this.eyelidDrawOffset, 403 - eyelidDrawOffset, this.eyelidDrawOffset, eyelidDrawOffset), Color.White, this.rotationRad, new Vector2(1, 1), 4f, SpriteEffects.None, 0f);
            // Every eyelid uses the same crop, which extends up and left from texel (513, 403), so
            // it grows as closure rises. Each corner draws that piece turned a further 90 degrees,
            // with origin (1, 1) and scale 4.
            spriteBatch.Draw(this.spriteSheet, this.eyelidTR_Position + this.ShakeVector, new Rectangle(513 - this.eyelidDrawOffset, 403 - eyelidDrawOffset, this.eyelidDrawOffset, eyelidDrawOffset), Color.White, this.rotationRad + MathHelper.ToRadians(90), new Vector2(1, 1), 4f, SpriteEffects.None, 0f);
            spriteBatch.Draw(this.spriteSheet, this.eyelidBR_Position + this.ShakeVector, new Rectangle(513 - this.eyelidDrawOffset, 403 - eyelidDrawOffset, this.eyelidDrawOffset, eyelidDrawOffset), Color.White, this.rotationRad + MathHelper.ToRadians(180), new Vector2(1, 1), 4f, SpriteEffects.None, 0f);
            spriteBatch.Draw(this.spriteSheet, this.eyelidBL_Position + this.ShakeVector, new Rectangle(513 - this.eyelidDrawOffset, 403 - eyelidDrawOffset, this.eyelidDrawOffset, eyelidDrawOffset), Color.White, this.rotationRad + MathHelper.ToRadians(270), new Vector2(1, 1), 4f, SpriteEffects.None, 0f);

            // Draw iris
            spriteBatch.Draw(this.spriteSheet, this.Center + this.ShakeVector, new Rectangle(0, 192, 124, 124), Color.White, this.rotationRad, new Vector2(124, 124) / 2, 4f, SpriteEffects.None, 0f);

            base.Draw(spriteBatch);
        }

        /// <summary>
        /// A purely visual mine with a position, an angle and a personal easing rate. It takes no
        /// part in collisions.
        /// </summary>
        private class fakeMine
        {
            public Vector2 Center = Vector2.Zero;
            public float RotationRad;
            public float LerpAmount = 0.1f;

            public fakeMine()
            {
                this.Center = Vector2.Zero;
                // The starting angle is a random whole degree from 0 to 359.
                this.RotationRad = MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360));
                // Gives an easing rate of 0.030 to 0.059 per frame. This constructor value
                // replaces the 0.1 field default.
                this.LerpAmount = Game1.RandomNumber.Next(30, 60) * 0.001f;
            }

            public void Draw(SpriteBatch spriteBatch, Texture2D spriteSheet)
            {
                // Drawn without ShakeVector, so the mines do not shake with the body.
                spriteBatch.Draw(spriteSheet, this.Center, new Rectangle(460, 272, 44, 44), Color.White, this.RotationRad, new Vector2(44, 44) / 2, 4, SpriteEffects.None, 0f);
            }
        }
    }
}
