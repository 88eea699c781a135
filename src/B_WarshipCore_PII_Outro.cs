/*
 * Plays a scripted death sequence for a boss core: a ring of twelve mines that only exist to be
 * drawn bursts one by one, the core then blows up, flies toward the boss room centre while
 * spinning and spraying explosions, and dies once it leaves the room. Update steps through
 * outroPhase, and every phase shares outroTimer, which is reset to zero at each phase change.
 * SetAnimations poses the core and mine ring from given angles and flags. It needs the twelve
 * mines that Initialize creates, so Initialize must run first. Draw stacks mines, core body, four
 * rotating eyelid corners and a centre sprite, all offset by ShakeVector.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;

namespace Bleed_II
{
    public class B_WarshipCore_PII_Outro : Boss
    {
        /// <summary>
        /// A mine with no health or collision. Its position and rotation are set from outside, and
        /// clearing IsActive hides it after it bursts.
        /// </summary>
        private class fakeMine
        {
            //------------------------------------------------------- FIELDS -------------------------------------------------------//
            public float RotationRad;
            public Vector2 Center = Vector2.Zero;
            public bool IsActive = true;

            //------------------------------------------------------ METHODS -------------------------------------------------------//
            public fakeMine()
            {
                Center = Vector2.Zero;
                IsActive = true;
                // Gives a random whole-degree start angle from 0 to 359. SetAnimations overwrites
                // it with the ring angle.
                RotationRad = MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360));
            }
            public void Draw(SpriteBatch spriteBatch, Texture2D spriteSheet, Vector2 offsetAmount)
            {
                // A burst mine is skipped here, so setting IsActive to false is all it takes to
                // remove it from the screen.
                if (!IsActive) return;
                // Scales the 44x44 source rectangle by 4 around its own centre, so each mine
                // covers 176 pixels on screen.
                spriteBatch.Draw(spriteSheet, this.Center + offsetAmount, new Rectangle(460, 272, 44, 44), Color.White, this.RotationRad, new Vector2(44, 44) / 2, 4, SpriteEffects.None, 0);
            }
        }



        //------------------------------------------------------- FIELDS -------------------------------------------------------//
        private List<fakeMine> fakeMineList = new List<fakeMine>();

        private Texture2D spriteSheet;
        private float hitboxRotationRad;

        private MIRIZOAudioEngine.LoopingCue loopingCue_deathSound;



        //------------------------------------------------------ METHODS -------------------------------------------------------//
        public B_WarshipCore_PII_Outro() : base()
        { 
            // 64 * 4 gives a 256 pixel square, matching the 4x scale every sprite is drawn at.
            Width = 64 * 4;
            Height = 64 * 4;

            weight = 0;// zero weight so explosions dont move or rotate the core
            maxHealth = 9999;
            // The core ignores collisions and tiles, so nothing stops it when it is launched in
            // the final phase and must cross the room edge to trigger its death.
            ignoreAllCollisions = true;
            collidesWithEntities = false;
            collidesWithTiles = false;
        }
        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/5_warshipCore");

            base.loadContent();
        }

        //----------------------------------------------- Animations and Gimmicks

        private float MINE_OFFSET_FROM_CORE             {get{return Radius * 1.1f;}}
        /// <summary>
        /// Mine i sits on a circle of radius 1.1 * Radius, starting straight up (negative Y) and
        /// stepping 30 degrees per index, so twelve indices close the circle. With
        /// hitboxRotationRad 0, index 3 rotates (0, -r) to (r, 0), directly right of Center.
        /// </summary>
        private Vector2 GetMineDefaultPosition(int mineIndex)
        {
            return Center + Vector2.Transform(new Vector2(0, -MINE_OFFSET_FROM_CORE), Matrix.CreateRotationZ(MathHelper.ToRadians(30) * mineIndex + hitboxRotationRad));
        }
        /// <summary>
        /// Uses the same angle as the position, so each sprite lines up with its spoke of the ring.
        /// </summary>
        private float GetMineDefaultRotationRad(int mineIndex)
        {
            return hitboxRotationRad + MathHelper.ToRadians(30) * mineIndex;
        }

        /// <summary>
        /// Both angles are stored before the loop because GetMineDefaultPosition and
        /// GetMineDefaultRotationRad read hitboxRotationRad. Indexing fakeMineList throws if it
        /// holds fewer than twelve entries.
        /// </summary>
        public void SetAnimations(float coreRotationRad, float hitboxRotationRad, List<bool> isMineActiveList)
        {
            this.coreRotationRad = (coreRotationRad);
            this.hitboxRotationRad = (hitboxRotationRad);

            for (int i = 0; i < 12; i++)//12 mines
            {
                this.fakeMineList[i].Center = GetMineDefaultPosition(i);
                this.fakeMineList[i].RotationRad = GetMineDefaultRotationRad(i);
                // Flags apply only when the list is non-null with at least twelve entries.
                // Otherwise every mine keeps its current IsActive.
                if (isMineActiveList != null && isMineActiveList.Count >= 12)
                {
                    this.fakeMineList[i].IsActive = isMineActiveList[i];
                }
            }
        }


        public override void Initialize()
        {
            // Created at zero volume and repositioned every frame in Update.
            this.loopingCue_deathSound = MIRIZOAudioEngine.CreateLoopingCue("Warship Core Phase B Pink Death Screen", 0f, 0f);//start silent

            //fake mines
            this.fakeMineList.Clear();
            // The list is cleared before filling, so repeated Initialize calls still leave exactly
            // twelve mines.
            for(int i = 0; i < 12; i++)
            {
                this.fakeMineList.Add(new fakeMine());
            }

            // This zero lasts only until the first Update, whose clamp raises it to 0.6.
            eyelidClosedAmount = 0;
            coreRotationRad = 0;
            hitboxRotationRad = 0;

            this.outroPhase = 0;
            this.mineIndex = 0;
            outroTimer = 0;
            this.collidesWithTiles = false;
            base.Initialize();
        }



        //======================== Outro ========================//
        private int outroPhase;
        /// <summary>
        /// Index of the next mine to burst in phase 1, running from 0 up to 12.
        /// </summary>
        private int mineIndex;
        /// <summary>
        /// Milliseconds gathered in the current phase. Each transition resets it to 0 and drops any
        /// overshoot.
        /// </summary>
        float outroTimer;
        private float coreRotationRad;
        public override void Update(float elapsedTimeMilliseconds)
        {
            MIRIZOStyleEngine.Persist();
            // Reset every frame, so only the final phase, which sets it to 1, leaves it non-zero.
            extraUpdates = 0;
            this.loopingCue_deathSound.Update(Center, Velocity.Length(), 1f, 15f);
            switch (this.outroPhase)
            {
                case 0:
                    //shake
                    {
                        outroTimer += elapsedTimeMilliseconds;
                        float TIME_TO_SHAKE_UNTIL_BURSTS = 1000;
                        // Shake ramps linearly over one second. At 500 ms it is 20, and it reaches
                        // 40 at 1000 ms.
                        ShakeIntensity = (outroTimer / TIME_TO_SHAKE_UNTIL_BURSTS) * 40;
                        if (outroTimer >= TIME_TO_SHAKE_UNTIL_BURSTS)
                        {
                            outroTimer = 0;
                            this.mineIndex = 0;
                            this.outroPhase++;
                        }
                        break;
                    }
                case 1:
                    //grant explosions for each mine
                    {
                        //shake forever
                        ShakeIntensity = 40;

                        outroTimer += elapsedTimeMilliseconds;
                        // One mine slot is handled every 64 ms, so the ring takes about 768 ms
                        // whatever the frame length, up to rounding from the reset.
                        if (outroTimer >= 32 * 2)
                        {
                            // An inactive mine still uses up its 64 ms slot but makes no sparks,
                            // explosion or sound, so the timing does not depend on how many mines
                            // are left.
                            if (this.fakeMineList[mineIndex].IsActive)
                            {
                                //shower of sparks
                                MIRIZOParticleEngine.GetInstance().MakeParticle(fakeMineList[mineIndex].Center,
                                                     Vector2.Transform(new Vector2(0, -Game1.RandomNumber.Next(4, 16)), Matrix.CreateRotationZ(fakeMineList[mineIndex].RotationRad + MathHelper.ToRadians(Game1.RandomNumber.Next(-30, 30)))),
                                                     0,
                                                     new Rectangle(566, 177, 44, 46),
                                                     null,
                                                     Color.White,
                                                     255,
                                                     Game1.RandomNumber.Next(7, 11 + 1),
                                                     fakeMineList[mineIndex].RotationRad,
                                                     Game1.RandomNumber.Next(-16, 16 + 1),
                                                     4, 1);

                                //explosion
                                MIRIZOParticleEngine.GetInstance().Make_SmallExplosion(fakeMineList[mineIndex].Center + MIRIZOUtility.GetRandomVector2() * 48, Vector2.Zero);
                                MIRIZOAudioEngine.PlayCommonSound_ExplosionMedium(fakeMineList[mineIndex].Center);
                                // Cleared after the effects so fakeMine.Draw stops showing this
                                // mine from the next frame.
                                fakeMineList[mineIndex].IsActive = false;
                                Game1.Camera.Shake(32, 0.95f);
                            }

                            outroTimer = 0;
                            mineIndex++;
                        }

                        // Checked after the increment, so index 12 is never used to read the list.
                        if (mineIndex >= 12)
                        {
                            outroPhase++;
                            outroTimer = 0;
                        }
                        break;
                    }
                case 2:
                    //timed BIG nuke boom and then fly off
                    {
                        ShakeIntensity = 40;

                        outroTimer += elapsedTimeMilliseconds;
                        // 15 * 60 is a 900 ms pause before the big blast.
                        if (outroTimer >= 15 * 60)
                        {
                            Boss.MakeParticle_FinalExplosion(Center, false);
                            // Launches the core toward the room centre at speed 19. If that
                            // direction comes back zero, a random direction at speed 20 is used
                            // instead, so the core still moves and can leave the room.
                            this.Velocity = MIRIZOUtility.NormalizedVectorFacingTarget(Center, new Vector2(BossRoom_CenterX, BossRoom_CenterY)) * 19;
                            if (this.Velocity == Vector2.Zero)
                                Velocity = MIRIZOUtility.GetRandomVector2() * 20;
                            outroPhase++;
                            outroTimer = 0;
                        }
                        break;
                    }
                default:
                    //paticle loop with sound
                    {
                        // Set only in this phase, and reset to 0 at the top of every Update.
                        this.extraUpdates = 1;
                        makeParticles_RandomExplosions(elapsedTimeMilliseconds * 1.5f);//| Control spacing in milliseconds after last explosion

                        //shake forever
                        ShakeIntensity = 40;

                        // Adds 1.25 degrees times Game1.TileSize on each Update call, with no use
                        // of elapsedTimeMilliseconds, so spin speed follows the update rate.
                        this.coreRotationRad += MathHelper.ToRadians(1.25f) * (Game1.TileSize);

                        //if fly outside of boss room
                        if (this.MaxX > this.BossRoom_MaxX || this.MinX < this.BossRoom_MinX ||
                        this.MaxY > this.BossRoom_MaxY || this.MinY < this.BossRoom_MinY)
                        {
                            //stop loop
                            Boss.MakeParticle_FinalExplosion(Center, true);

                            MIRIZOAudioEngine.PlaySound("Warship Core DEATH EXPLOSION STEREO");// EXPLOSION STEREO sound cue

                            //fire metal particles towrds center
                            var degrees = (int)MathHelper.ToDegrees(MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.NormalizedVectorFacingTarget(this.Center, new Vector2(this.BossRoom_CenterX, this.BossRoom_CenterY))));
                            // Sprays metal over a 220 degree arc centred on the direction back
                            // toward the room centre, from degrees - 110 to degrees + 110.
                            MIRIZOParticleEngine.GetInstance().Make_MetalBurst(Center, 32, 0, degrees - 110, degrees + 110, 8, 40, 0, 125, 500, 1000, false, 32 * 1, 32 * 6);

                            //stop noise from cue
                            this.loopingCue_deathSound.Volume = 0;
                            // Volume is zeroed first so the looping cue goes silent once the core
                            // is gone.
                            die(false);
                        }

                        break;
                    }
            }

            base.Update(elapsedTimeMilliseconds);
            // Clamped after base.Update, so the eyelids always stay between 60% and fully closed
            // when drawn.
            this.eyelidClosedAmount = MathHelper.Clamp(this.eyelidClosedAmount, 0.6f, 1f);
        }

        /// <summary>
        /// Size in source pixels of the eyelid piece: 21 at the 0.6 minimum and 35 when fully shut.
        /// </summary>
        private int eyelidDrawOffset                { get { return (int)(35 * this.eyelidClosedAmount); } }
        /// <summary>
        /// Each corner sits 128 pixels along each axis from Center (32 * 4) and turns with
        /// coreRotationRad, so the eyelids orbit with the core.
        /// </summary>
        private Vector2 eyelidTL_Position   {get{return this.Center + Vector2.Transform(new Vector2(-32, -32) * 4, Matrix.CreateRotationZ(coreRotationRad));}}
        private Vector2 eyelidTR_Position   {get{return this.Center + Vector2.Transform(new Vector2(32, -32) * 4, Matrix.CreateRotationZ(coreRotationRad));}}
        private Vector2 eyelidBL_Position   {get{return this.Center + Vector2.Transform(new Vector2(-32, 32) * 4, Matrix.CreateRotationZ(coreRotationRad));}}
        private Vector2 eyelidBR_Position   {get{return this.Center + Vector2.Transform(new Vector2(32, 32) * 4, Matrix.CreateRotationZ(coreRotationRad));}}

        private float eyelidClosedAmount;

        /// <summary>
        /// Drawn from back to front: mines, then the core body, then the eyelids, with the centre
        /// sprite last on top.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            foreach (var m in this.fakeMineList)
            {
                m.Draw(spriteBatch, spriteSheet, this.ShakeVector);
            }

            //core
            spriteBatch.Draw(spriteSheet, this.Center + this.ShakeVector, new Rectangle(478, 316, 52, 52), Color.White, 0, new Vector2(52, 52) / 2, 4, SpriteEffects.None, 0);

            //shut eyelids offset a bit outside the core
            spriteBatch.Draw(spriteSheet, this.eyelidTL_Position + this.ShakeVector, new Rectangle(513 - this.eyelidDrawOffset, 403 - this.eyelidDrawOffset, this.eyelidDrawOffset, this.eyelidDrawOffset), Color.White, this.coreRotationRad + 0, new Vector2(1, 1), 4, SpriteEffects.None, 0);
            // All four corners reuse one piece that grows up and to the left from (513, 403) as
            // eyelidDrawOffset rises. Rotations in 90 degree steps turn it to face each corner.
            spriteBatch.Draw(spriteSheet, this.eyelidTR_Position + this.ShakeVector, new Rectangle(513 - this.eyelidDrawOffset, 403 - this.eyelidDrawOffset, this.eyelidDrawOffset, this.eyelidDrawOffset), Color.White, this.coreRotationRad + MathHelper.ToRadians(90), new Vector2(1, 1), 4, SpriteEffects.None, 0);
            spriteBatch.Draw(spriteSheet, this.eyelidBR_Position + this.ShakeVector, new Rectangle(513 - this.eyelidDrawOffset, 403 - this.eyelidDrawOffset, this.eyelidDrawOffset, this.eyelidDrawOffset), Color.White, this.coreRotationRad + MathHelper.ToRadians(180), new Vector2(1, 1), 4, SpriteEffects.None, 0);
            spriteBatch.Draw(spriteSheet, this.eyelidBL_Position + this.ShakeVector, new Rectangle(513 - this.eyelidDrawOffset, 403 - this.eyelidDrawOffset, this.eyelidDrawOffset, this.eyelidDrawOffset), Color.White, this.coreRotationRad + MathHelper.ToRadians(270), new Vector2(1, 1), 4, SpriteEffects.None, 0);
            //center dot on top of eyelids
            spriteBatch.Draw(spriteSheet, this.Center + this.ShakeVector, new Rectangle(0, 192, 124, 124), Color.White, this.coreRotationRad, new Vector2((124) / 2, (124) / 2), 4, SpriteEffects.None, 0);

            // Called after the custom sprites, so anything the base class draws lands on top of
            // them.
            base.Draw(spriteBatch);
        }
    }
}
