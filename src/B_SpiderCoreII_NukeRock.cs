/*
 * Drives a spinning falling rock with 48 health that shatters when it meets any hitbox of the
 * parent boss, or vanishes after dropping out of the room. Initialize resets it to a small rock
 * with a random spin. SetBossRoomDimensions, called later, may upgrade it to a big rock, so that
 * call must come after Initialize and after velocity is set. SetParent must also follow
 * Initialize, which clears the parent. die scatters debris sized by the rock type and shakes the
 * camera before handing over to the base.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II
{
    public class B_SpiderCoreII_NukeRock : Boss
    {
        #region Constants & Fields
        //CONSTANTS
        private Texture2D spriteSheet;

        //FIELDS
        private bool isBigRock = false;
        private float rotationRad = 0f, rotationSpeedRad = 0f;

        private B_SpiderCoreII parent = null;
        #endregion

        #region Initialization Methods
        public B_SpiderCoreII_NukeRock()
            : base()
        {
            Width = 96;
            Height = 96;

            weight = 0f;
            maxHealth = 48;

            collidesWithEntities = false;
            collidesWithTiles = false;
        }

        public override int GetDrawOrder()
        {
            // Big rocks sort at 225 and small ones at 250.
            return (isBigRock ? 225 : 250);
        }

        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/7_spiderCore");
            base.loadContent();
        }

        private int CHANCE_OF_BIG_ROCK { get { return 40; } }
        public override void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
        {
            base.SetBossRoomDimensions(minX, maxX, minY, maxY);
            // CHANCE_OF_BIG_ROCK (40) is passed to GetRandomBool; a big rock grows to 150x150 and
            // falls 25% faster, so a vertical speed of 8 becomes 10.
            if (MIRIZOUtility.GetRandomBool(CHANCE_OF_BIG_ROCK))
            {
                isBigRock = true;
                Width = 150;
                Height = 150;

                velocity.Y *= 1.25f;
            }
        }

        public void SetParent(B_SpiderCoreII parent)
        {
            this.parent = parent;
        }

        public override void Initialize()
        {
            parent = null;

            // Start angle is 0 to 359 degrees and spin is 1 to 4 degrees per update, since Next
            // excludes its upper bound; the spin direction is random.
            rotationRad = MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360));
            rotationSpeedRad = MathHelper.ToRadians(Game1.RandomNumber.Next(1, 5));
            if (MIRIZOUtility.GetRandomBool())
            {
                rotationSpeedRad *= -1f;
            }

            // Resets the size left by a big rock, so a reused instance starts small.
            isBigRock = false;
            Width = 96;
            Height = 96;

            base.Initialize(); //Base Implementation
        }
        #endregion

        #region Update Methods
        public override void Update(float elapsedTimeMilliseconds)
        {
            rotationRad += rotationSpeedRad * MIRIZOTimeEngine.TimeSpeed;

            // base.Update runs before the parent check, so the overlap test uses this update's
            // position.
            base.Update(elapsedTimeMilliseconds); //Base Implementation

            #region Check Parent
            if (parent != null && parent.Alive)
            {
                List<EnemyHitbox> hbs = parent.GetAllHitboxes();
                foreach (EnemyHitbox hb in hbs)
                {
                    Vector2 dist = Center - hb.Center;
                    // Overlap needs only 75% of the summed radii; for example, radii 48 and 100
                    // must be closer than 111 px. die(false) marks the break as not caused by the
                    // player.
                    if (dist.Length() < (hb.Radius + Radius) * 0.75f)
                    {
                        die(false);
                        return;
                    }
                }
            }
            #endregion

            #region Check Corners
            // Only the edge the rock is moving toward counts, 512 px beyond the room; removal here
            // skips die, so there is no debris or shake.
            if ((Velocity.Y < 0 && Center.Y < BossRoom_MinY - 512) ||
                (Velocity.Y > 0 && Center.Y > BossRoom_MaxY + 512))
            {
                alive = false;
            }
            #endregion
        }

        public void KillMe()
        {
            die(false);
        }
        protected override void die(bool killedByPlayer = true)
        {
            MIRIZOAudioEngine.PlaySound("Crawling Core Dirt Block Break", Center);

            Vector2 randVec = Vector2.Zero;
            // Big rocks throw 5 debris pieces instead of 3; piecesMax (4 or 6) is passed as a
            // particle argument, not used as a count.
            int piecesMin = 3;
            int piecesMax = 4;
            if (isBigRock)
            {
                piecesMin = 5;
                piecesMax = 6;
            }
            for (int i = 0; i < piecesMin; i++)
            {
                // Direction is within ±90 degrees and squeezed to half width; the start offset is
                // Radius/4 to Radius/2 along that direction, and the frame is one of 6 frames
                // spaced 26 px apart from x 780.
                randVec = MIRIZOUtility.GetRandomVector2(-90, 90) * new Vector2(0.5f, 1f);
                MIRIZOParticleEngine.GetInstance().MakeParticle(Center + randVec * Game1.RandomNumber.Next((int)Radius / 4, (int)Radius / 2),
                    randVec * Game1.RandomNumber.Next(4, 16),
                    -4,
                    new Rectangle(780 + Game1.RandomNumber.Next(0, 6) * 26, 459, 26, 26),
                    null,
                    Color.White,
                    255,
                    0,
                    MIRIZOUtility.Vector2ToRadians(randVec),
                    Game1.RandomNumber.Next(-5, 6),
                    piecesMax + 0,
                    1,
                    1,
                    0,
                    false,
                    0,
                    200,
                    false,
                    true);
            }

            // Two more particles with a fixed frame, in random directions at half the radius.
            for (int i = 0; i < 2; i++)
            {
                randVec = MIRIZOUtility.GetRandomVector2();
                MIRIZOParticleEngine.GetInstance().MakeParticle(Center + randVec * (Radius / 2f),
                    randVec * Game1.RandomNumber.Next(2, 8),
                    -1,
                    new Rectangle(544, 235, 26, 26),
                    null,
                    Color.White,
                    192,
                    2,
                    MIRIZOUtility.Vector2ToRadians(randVec),
                    Game1.RandomNumber.Next(-5, 6),
                    5,
                    1,
                    32,
                    6,
                    true,
                    0,
                    -1,
                    false,
                    true);
            }

            Game1.Camera.Shake(24f, 0.95f);

            base.die(killedByPlayer); //Base Implementation
        }
        #endregion

        #region Draw Methods
        public override void Draw(SpriteBatch spriteBatch)
        {
            if (isBigRock)
            {
                // Big rocks use a 64x64 frame and small ones a 38x44 frame; both are pivoted at
                // their centers, scaled by 4 and shifted by FlinchVector.
                spriteBatch.Draw(spriteSheet,
                    Center + FlinchVector,
                    new Rectangle(17 * 26, 108, 64, 64),
                    Color.White,
                    rotationRad,
                    new Vector2(32, 32),
                    4f,
                    SpriteEffects.None,
                    0);
            }
            else
            {
                spriteBatch.Draw(spriteSheet,
                    Center + FlinchVector,
                    new Rectangle(468, 424, 38, 44),
                    Color.White,
                    rotationRad,
                    new Vector2(19, 22),
                    4f,
                    SpriteEffects.None,
                    0);
            }

            base.Draw(spriteBatch); //Base Implementation
        }
        #endregion
    }
}
