/*
 * Plays the second-phase ninja's death sequence. It plays the death cues and glides toward the
 * room centre, then finds the first active whale core. The core plays its nuke-flap animation,
 * ramps NukeFlap_Lerp and fires two attacks at this entity 400 ms apart. After the last attack is
 * gone and a 600 ms pause, the ninja explodes and removes itself. Every frame its shake intensity
 * builds up to a cap and the sprite alternates between two frames. targetPosition comes from
 * SetBossRoomDimensions, so that call must happen after the centre is placed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class B_Ninja_PII_Outro : Boss
    {
        #region Fields (9) 

        private Texture2D spriteSheet;
        private PTF_3_WhaleCore whaleCore;
        /// <summary>
        /// Stays Vector2.Zero until SetBossRoomDimensions runs, so without that call phase 0 would
        /// glide toward the world origin.
        /// </summary>
        private Vector2 targetPosition = Vector2.Zero;
        private WE_3_WhaleCoreAttack lastAttack;
        private int introPhase;
        /// <summary>
        /// Counts the attacks the whale core has launched; phase 2 ends at two.
        /// </summary>
        private int shotCounter;
        private float introTimer;
        private int animFrameX;
        private float animTimer;

        #endregion Fields 

        #region Constructors (1) 

        public B_Ninja_PII_Outro()
        {
            Width = 50;
            Height = 192;
            ignoreAllCollisions = true;
            alwaysUpdate = true;
            collidesWithEntities = false;
            // Tiles are ignored because the glide sets the centre directly.
            collidesWithTiles = false;
        }

        #endregion Constructors 

        #region Methods (5) 

        // Protected Methods (1) 

        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/3_ninja");
            base.loadContent();
        }

        // Public Methods (4) 

        public override void Initialize()
        {
            introPhase = 0;
            introTimer = 0;
            shotCounter = 0;
            whaleCore = null;
            lastAttack = null;
            base.Initialize();
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            MIRIZOStyleEngine.Persist();

            if (introPhase == 0)
            {
                // In phase 0 introTimer works only as a played-once flag for the death sounds. It
                // is cleared when the phase advances.
                if (introTimer <= 0)
                {
                    introTimer = 1;
                    MIRIZOAudioEngine.PlaySound("Ninja Death first stage", Center);
                    MIRIZOAudioEngine.PlaySound("Ninja Death first stage STEREO", null, 1, -99, true);
                }

                // Each frame covers 4% of the remaining distance, scaled by TimeSpeed; for
                // example, 256 px away moves 10.24 px. The phase ends once the ninja is within 16
                // * TimeSpeed px.
                center = Vector2.Lerp(center, targetPosition, 0.04f * MIRIZOTimeEngine.TimeSpeed);
                if ((Center - targetPosition).Length() < 16 * MIRIZOTimeEngine.TimeSpeed)
                {
                    // Only the first active whale core is used. If there is none, whaleCore stays
                    // null and the later phases skip every core action.
                    if (MIRIZOEntityEngine.FindAllActive<PTF_3_WhaleCore>().Count > 0)
                    {
                        whaleCore = MIRIZOEntityEngine.FindAllActive<PTF_3_WhaleCore>()[0];
                    }

                    introPhase++;
                    introTimer = 0;
                }
            }
            else if (introPhase == 1)
            {
                // The glide continues here, so the ninja keeps closing in on targetPosition while
                // the core ramps its animation.
                center = Vector2.Lerp(center, targetPosition, 0.04f * MIRIZOTimeEngine.TimeSpeed);

                if (whaleCore != null && whaleCore.Alive)
                {
                    whaleCore.PlayAnimation((int)WhaleCore_Animation.NukeFlap, 1000);
                    whaleCore.NukeFlap_Lerp += 0.05f * MIRIZOTimeEngine.TimeSpeed;
                }

                introTimer += elapsedTimeMilliseconds;
                if (introTimer > 800)
                {
                    introPhase++;
                    introTimer = 0;
                }
            }
            else if (introPhase == 2)
            {
                if (whaleCore != null && whaleCore.Alive)
                {
                    whaleCore.PlayAnimation((int)WhaleCore_Animation.NukeFlap, 1000);
                    // NukeFlap_Lerp is pinned at 1 for the whole firing phase, ending the phase 1
                    // ramp.
                    whaleCore.NukeFlap_Lerp = 1;

                    introTimer += elapsedTimeMilliseconds;
                    // The first shot comes 400 ms into the phase and the second 400 ms later. If
                    // the core dies or is missing, the phase is skipped at once.
                    if (introTimer >= 400)
                    {
                        lastAttack = whaleCore.AttackThisEnemy(this, false);
                        shotCounter++;
                        introTimer = 0;
                    }

                    if (shotCounter >= 2)
                    {
                        introPhase++;
                        introTimer = 0;
                    }
                }
                else
                {
                    introPhase++;
                    introTimer = 0;
                }
            }
            else if (introPhase == 3)
            {
                if (whaleCore != null && whaleCore.Alive)
                {
                    whaleCore.PlayAnimation((int)WhaleCore_Animation.NukeFlap, 1000);
                }
                // Waits for the last attack to finish; when no attack was ever fired, lastAttack
                // is null and this passes straight through.
                if (lastAttack == null || lastAttack.Alive == false)
                {
                    introPhase++;
                    introTimer = 0;
                }
            }
            else if (introPhase == 4)
            {
                introTimer += elapsedTimeMilliseconds;
                if (introTimer >= 600)
                {
                    introPhase++;
                    introTimer = 0;
                }
            }
            else
            {
                // Runs on a single frame: explosion particles, death sounds, then removal.
                if (whaleCore != null && whaleCore.Alive)
                {
                    whaleCore.PlayAnimation((int)WhaleCore_Animation.NukeFlap, 1250);
                }
                MakeParticle_FinalExplosion(Center);
                MIRIZOAudioEngine.PlaySound("Ninja Death Explosion STEREO", null, 1, -99, true);
                MIRIZOAudioEngine.PlaySound("Ninja Death MONO", Center);
                die(false);
            }

            base.Update(elapsedTimeMilliseconds);

            // Shake intensity rises by 0.25 per frame at normal speed and caps at 12, which takes
            // 48 frames.
            ShakeIntensity = MathHelper.Clamp(ShakeIntensity + 0.25f*MIRIZOTimeEngine.TimeSpeed, 0, 12);
            animTimer += elapsedTimeMilliseconds;
            // Frames 0 and 1 alternate every 62 ms for the whole sequence.
            if (animTimer >= 62)
            {
                animFrameX++;
                if (animFrameX > 1)
                {
                    animFrameX = 0;
                }
                animTimer = 0;
            }
        }

        public override void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
        {
            base.SetBossRoomDimensions(minX, maxX, minY, maxY);
            // The target is 256 px from the current centre toward the room centre, so the centre
            // must already be placed when this is called.
            targetPosition = Center + (MIRIZOUtility.NormalizedVectorFacingTarget(center, new Vector2(BossRoom_CenterX, BossRoom_CenterY)) * 256);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // ShakeVector shifts the frame taken from x = 612 + 68 * frame on row 144. It is never
            // flipped.
            spriteBatch.Draw(spriteSheet, Center + ShakeVector, new Rectangle(612 + animFrameX * 68, 144, 68, 90), Color.White, 0, new Vector2(34, 60), 4, SpriteEffects.None, 0);
            base.Draw(spriteBatch);
        }

        #endregion Methods 
    }
}
