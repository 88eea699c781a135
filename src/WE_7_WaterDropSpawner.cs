/*
 * Runs a stationary dripping sprite that loops an idle animation while a millisecond cooldown
 * counts down, then plays two release frames, spawns a water drop and plays a sound, and restarts
 * the cooldown. Update picks the phase from spawnTimer: above zero is the idle loop, zero is the
 * release. Draw reads animFrameX to choose the sheet cell. Initialize or SetSpawnCooldown should
 * run before the first Update, because a zero spawnTimer starts in the release phase.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Design;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Bleed_II
{
    public class WE_7_WaterDropSpawner : WorldEntity
    {
        private Texture2D spriteSheet;
        private float spawnTimer;

        private float animTimer;
        private int animFrameX;

        int SPAWN_COOLDOWN = 1250;

        public WE_7_WaterDropSpawner()
            : base()
        {
            Width = 32;
            Height = 32;

            this.blocksPlayer = false;
            this.alwaysUpdate = true;
            this.collidesWithEntities = false;
            this.collidesWithTiles = false;
            this.ignoreAllCollisions = true;
        }

        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Levels/7_final_entities");
            base.loadContent();
        }

        /// <summary>
        /// Also restarts the countdown, so a mid-cycle call delays the next drop by the full new
        /// cooldown.
        /// </summary>
        public void SetSpawnCooldown(int cooldown)
        {
            SPAWN_COOLDOWN = cooldown;
            spawnTimer = SPAWN_COOLDOWN;
        }

        public override void Initialize()
        {
            SetSpawnCooldown(1250); //units are miliseconds, not frames
            animFrameX = 0;

            base.Initialize();
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            if (spawnTimer > 0f)
            {
                animTimer += elapsedTimeMilliseconds;
                // Frames advance every 71 ms, and the idle loop wraps after frame 2, so it shows
                // frames 0, 1 and 2.
                if (animTimer >= 71f)
                {
                    animFrameX++;
                    animTimer = 0f;
                }
                if (animFrameX >= 3)
                {
                    animFrameX = 0;
                }

                spawnTimer -= elapsedTimeMilliseconds;
                // When the cooldown runs out, the frame jumps to 3 and the frame timer resets, so
                // the release shows frame 3 and then frame 4, for 71 ms each.
                if (spawnTimer <= 0f)
                {
                    spawnTimer = 0f;
                    animFrameX = 3;
                    animTimer = 0f;
                }
            }
            else
            {
                animTimer += elapsedTimeMilliseconds;
                if (animTimer >= 71f)
                {
                    animFrameX++;
                    animTimer = 0f;
                }
                // Frame 5 arrives about 142 ms after the cooldown ends. The drop spawns 32 px
                // below Center, and the refilled spawnTimer sends the next Update to the idle
                // loop, where frame 5 wraps to 0.
                if (animFrameX >= 5)
                {
                    MIRIZOEntityEngine.MakeGenericEntity<WE_7_WaterDrop>(Center + new Vector2(0, 32), new Vector2(0f, 12f));
                    MIRIZOAudioEngine.PlaySound("Water Droplet DROP", Center, 1f, -99f, false);
                    animTimer = 0;
                    spawnTimer = SPAWN_COOLDOWN;
                }
            }

            base.Update(elapsedTimeMilliseconds);
        }


        public void KillMe()
        {
            this.alive = false;
        }

        /// <summary>
        /// Cells are 20 px wide and start at x 320. The origin (10, 4) at scale 4 centers the
        /// sprite horizontally and puts its top 16 px above Center.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            //nothing here, except the sprite, i guess
            spriteBatch.Draw(spriteSheet, this.Center, new Rectangle(320 + animFrameX * 20, 104, 20, 20), Color.White, 0.0f, new Vector2(10, 4), 4f, SpriteEffects.None, 0.0f);
            base.Draw(spriteBatch);
        }
    }

} // Bleed_II
