/*
 * Scripts the Robo-Worms boss entrance as a timed state machine that ends by handing over to the
 * real fight. Update moves introPhase from 0 to 6, with introTimer counting milliseconds inside
 * the current phase and reset to 0 on every advance; phases 1, 5 and 6 treat introTimer == 0 as a
 * first-frame marker and set it to 1. Each phase writes the worms' velocities, head rotations,
 * mouth frame and rumble volumes. Only after the phase code does Update apply gravity and move
 * both worms, so a velocity set by a phase takes effect in that same frame. Draw reads these
 * fields, and the last phase spawns and registers a B_RoboWormController before this entity dies.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Bleed_II
{
    public class B_RoboWorms_Intro : Boss
    {
        /// <summary>
        /// Holds body segments, both heads (pink at row 0, yellow at row 110) and mouth frames, all
        /// cut out by source rectangles in Draw.
        /// </summary>
        private Texture2D spriteSheet;
        /// <summary>
        /// One looping rumble per worm; Update moves each to its worm's position every frame, and
        /// the phases drive their Volume.
        /// </summary>
        private MIRIZOAudioEngine.LoopingCue loopingCue_rumblePink;
        private MIRIZOAudioEngine.LoopingCue loopingCue_rumbleYellow;

        /// <summary>
        /// Milliseconds spent in the current phase; it is reset to 0 whenever introPhase advances.
        /// </summary>
        private float introTimer;
        private int introPhase;

        /// <summary>
        /// Worm head centres in world space, moved by hand in Update rather than by the base
        /// entity's physics.
        /// </summary>
        private Vector2 wormL_Position = Vector2.Zero;
        private Vector2 wormR_Position = Vector2.Zero;
        private Vector2 wormL_Velocity = Vector2.Zero;
        private Vector2 wormR_Velocity = Vector2.Zero;
        /// <summary>
        /// Gravity multiplier for both worms: 1.5 while they rise and hold, and 2.5 in phase 6 so
        /// they drop back faster.
        /// </summary>
        private float wormsWeight = 1;
        private float wormL_HeadRotation;
        private float wormR_HeadRotation;
        /// <summary>
        /// Column of the mouth frame on the sprite sheet; the source X is 258 + wormsMouthX * 48,
        /// so 3 gives 402 and 0 gives 258.
        /// </summary>
        private int wormsMouthX;
        /// <summary>
        /// Milliseconds since the last debris burst; a burst is emitted once it reaches 58.
        /// </summary>
        private float fxTimer;
        private Vector2 fxPosition = Vector2.Zero;
        private Vector2 fxDirection = Vector2.Zero;

        public B_RoboWorms_Intro()
        {
            // The entity itself has zero weight and no collisions, so it stays where it spawns;
            // all visible motion comes from the worm fields.
            this.Width = 128;
            this.Height = 128;
            this.weight = 0.0f;
            this.alwaysUpdate = true;
            this.ignoreAllCollisions = true;
            this.collidesWithTiles = false;
        }

        protected override void loadContent()
        {
            this.spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/4_roboWorms");

            base.loadContent();
        }

        public override void Initialize()
        {
            // Both cues are created before any Update call, which dereferences them on every
            // frame.
            this.loopingCue_rumblePink = MIRIZOAudioEngine.CreateLoopingCue("Robo-Worms Pink Rumble Loop", 0f, 0f);
            this.loopingCue_rumbleYellow = MIRIZOAudioEngine.CreateLoopingCue("Robo-Worms Yellow Rumble Loop", 0f, 0f);

            // Resets the script so the next Update starts at phase 0. Positions are not reset here
            // because phase 0 rewrites them every frame.
            this.introTimer = 0;
            this.introPhase = 0;
            this.wormL_HeadRotation = 0;
            this.wormR_HeadRotation = 0;
            this.wormsMouthX = 3;

            this.wormL_Velocity = Vector2.Zero;
            this.wormR_Velocity = Vector2.Zero;
            this.wormsWeight = 1;

            // Clears fxTimer so the first debris burst comes a full 58 ms after the intro starts.
            this.stopFX();

            base.Initialize();
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            // Cues are repositioned before the phase code runs, so this frame's sound uses last
            // frame's worm positions and volumes.
            this.loopingCue_rumblePink.Update(this.wormL_Position, 0.0f, loopingCue_rumblePink.Volume, 15.0f);
            this.loopingCue_rumbleYellow.Update(this.wormR_Position, 0.0f, loopingCue_rumbleYellow.Volume, 15.0f);

            MIRIZOStyleEngine.Persist();
            // Midpoint of the boss room, for example (400, 300) for a room spanning 0–800 by
            // 0–600.
            this.center = new Vector2(MathHelper.Lerp(this.BossRoom_MinX, this.BossRoom_MaxX, 0.5f), MathHelper.Lerp(this.BossRoom_MinY, this.BossRoom_MaxY, 0.5f));

            // 0 - Rumbling beneath the floor
            if (this.introPhase == 0)
            {
                float phaseDuration = 1000;
                // Shake strength ramps linearly over the phase: 0 at the start, 16 at 500 ms, 32
                // at 1000 ms.
                GameState_Playing.Camera.Shake(32 * (this.introTimer / phaseDuration), 0.95f);

                this.wormL_HeadRotation = 0;
                this.wormR_HeadRotation = 0;
                this.wormsMouthX = 3;

                // Worms are pinned 350 px below the room's bottom edge, at 20% and 80% across its
                // width. Velocities are zeroed every frame, so they cannot drift away before
                // emerging.
                this.wormsWeight = 1.5f;
                this.wormL_Position = new Vector2(MathHelper.Lerp(this.BossRoom_MinX, this.BossRoom_MaxX, 0.20f), this.BossRoom_MaxY + 350);
                this.wormL_Velocity = Vector2.Zero;
                this.wormR_Position = new Vector2(MathHelper.Lerp(this.BossRoom_MinX, this.BossRoom_MaxX, 0.80f), this.BossRoom_MaxY + 350);
                this.wormR_Velocity = Vector2.Zero;

                this.fxTimer += elapsedTimeMilliseconds;
                if (this.fxTimer >= 58f)
                {
                    // Each burst throws one debris piece per worm. It starts under the worm's X at
                    // floor level plus one tile, scattered 32–95 px at random. It flies upward,
                    // tilted by -16 to 15 degrees, at speed 16–23, using one of four 44 px frames
                    // at sheet X 566.
                    MIRIZOParticleEngine.GetInstance().MakeParticle(new Vector2(this.wormL_Position.X, this.BossRoom_MaxY + Game1.TileSize) + MIRIZOUtility.GetRandomVector2() * Game1.RandomNumber.Next(32, 96), Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(MathHelper.ToRadians(Game1.RandomNumber.Next(-16, 16)))) * Game1.RandomNumber.Next(16, 24), 2, new Rectangle(566, Game1.RandomNumber.Next(0, 4) * 44, 44, 44), null, Color.White, 224, 2f, MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)), Game1.RandomNumber.Next(-4, 5), 4, 1f, 1, 0, false, 0, Game1.RandomNumber.Next(250, 400), true, true);
                    MIRIZOParticleEngine.GetInstance().MakeParticle(new Vector2(this.wormR_Position.X, this.BossRoom_MaxY + Game1.TileSize) + MIRIZOUtility.GetRandomVector2() * Game1.RandomNumber.Next(32, 96), Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(MathHelper.ToRadians(Game1.RandomNumber.Next(-16, 16)))) * Game1.RandomNumber.Next(16, 24), 2, new Rectangle(566, Game1.RandomNumber.Next(0, 4) * 44, 44, 44), null, Color.White, 224, 2f, MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)), Game1.RandomNumber.Next(-4, 5), 4, 1f, 1, 0, false, 0, Game1.RandomNumber.Next(250, 400), true, true);
                    this.fxTimer = 0f;
                }

                // Volumes ease toward full by one eighth of the remaining gap each frame, for
                // example 0, then 0.125, then about 0.234.
                this.loopingCue_rumblePink.Volume = MathHelper.Lerp(this.loopingCue_rumblePink.Volume, 1.0f, 0.125f);
                this.loopingCue_rumbleYellow.Volume = MathHelper.Lerp(this.loopingCue_rumbleYellow.Volume, 1.0f, 0.125f);
                this.introTimer += elapsedTimeMilliseconds;
                if (this.introTimer > phaseDuration)
                {
                    this.introPhase++;
                    this.introTimer = 0;
                }
            }
            // 1 - Worm #1: Pink appears, veritically lifting out of the ground with loud rumbling
            else if (this.introPhase == 1)
            {
                // First frame only: launches the pink worm upward at 32 and plays the crash.
                // Setting the timer to 1 keeps this block from running again.
                if (this.introTimer == 0)
                {
                    GameState_Playing.Camera.Shake(50, 0.95f);
                    this.wormL_Velocity = new Vector2(0, -32);
                    MIRIZOAudioEngine.PlaySound("Robo-Worms Crash through ground and wall", this.wormL_Position, 1f, -99f, true);
                    this.introTimer = 1;
                }

                // Shut off Pink rumble, turn yellow
                this.loopingCue_rumblePink.Volume = 0.0f;
                // Only the yellow rumble keeps building, since that worm is still underground.
                this.loopingCue_rumbleYellow.Volume = MathHelper.Lerp(this.loopingCue_rumbleYellow.Volume, 1.0f, 0.125f);

                Game1.Camera.Shake(32f, 0.95f);
                this.fxTimer += elapsedTimeMilliseconds;
                if (this.fxTimer >= 58f)
                {
                    // Debris now comes only from under the yellow worm, which has not yet emerged.
                    MIRIZOParticleEngine.GetInstance().MakeParticle(new Vector2(this.wormR_Position.X, this.BossRoom_MaxY + Game1.TileSize) + MIRIZOUtility.GetRandomVector2() * Game1.RandomNumber.Next(32, 96), Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(MathHelper.ToRadians(Game1.RandomNumber.Next(-16, 16)))) * Game1.RandomNumber.Next(16, 24), 2, new Rectangle(566, Game1.RandomNumber.Next(0, 4) * 44, 44, 44), null, Color.White, 224, 2f, MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)), Game1.RandomNumber.Next(-4, 5), 4, 1f, 1, 0, false, 0, Game1.RandomNumber.Next(250, 400), true, true);
                    this.fxTimer = 0f;
                }

                this.wormL_HeadRotation = 0;
                this.wormR_HeadRotation = 0;
                this.wormsMouthX = 3;

                this.introTimer += elapsedTimeMilliseconds;
                // The timer starts at 1, so the yellow worm emerges about 125 ms after the pink
                // one. The yellow crash sound plays here, one frame before the yellow worm gets
                // its launch velocity.
                if (this.introTimer > 125)
                {
                    MIRIZOAudioEngine.PlaySound("Robo-Worms Crash through ground and wall", this.wormR_Position, 1f, -99f, true);
                    this.introPhase++;
                    this.introTimer = 0;
                }
            }
            // 2 - Worm #2: Yellow appears vertically lifting out of the ground
            else if (this.introPhase == 2)
            {
                // A single-frame phase: it launches the yellow worm and advances at once. Both
                // rumbles are silenced because the two worms are now above ground.
                GameState_Playing.Camera.Shake(50, 0.95f);
                this.wormR_Velocity = new Vector2(0, -32);
                this.introPhase++;
                this.introTimer = 0;

                this.loopingCue_rumblePink.Volume = 0.0f;
                this.loopingCue_rumbleYellow.Volume = 0.0f;

                this.wormL_HeadRotation = 0;
                this.wormR_HeadRotation = 0;
                this.wormsMouthX = 3;
            }
            // 3 - Reached max height and began rising to level ground.  Rotate toward horizontal
            else if (this.introPhase == 3)
            {
                // While rising, a worm already above MaxY - 350 gets an extra 0.5 per frame of
                // braking on top of gravity. Once its upward speed is gone, Y velocity is held at
                // 0.
                if (this.wormL_Velocity.Y < 0)
                {
                    if (this.wormL_Position.Y < this.BossRoom_MaxY - 350)
                        this.wormL_Velocity.Y += 0.5f * MIRIZOTimeEngine.TimeSpeed;
                }
                else
                {
                    this.wormL_Velocity.Y = 0;
                }

                if (this.wormR_Velocity.Y < 0)
                {
                    if (this.wormR_Position.Y < this.BossRoom_MaxY - 350)
                        this.wormR_Velocity.Y += 0.5f * MIRIZOTimeEngine.TimeSpeed;
                }
                else
                {
                    this.wormR_Velocity.Y = 0;
                }

                // Heads start turning toward each other only once they are higher than 128 px
                // above the floor. Each frame closes 5% of the remaining gap toward +90 or -90
                // degrees.
                if (this.wormL_Position.Y < this.BossRoom_MaxY - 128)
                    this.wormL_HeadRotation = MathHelper.Lerp(this.wormL_HeadRotation, MathHelper.ToRadians(90), 0.05f * MIRIZOTimeEngine.TimeSpeed);
                if (this.wormR_Position.Y < this.BossRoom_MaxY - 128)
                    this.wormR_HeadRotation = MathHelper.Lerp(this.wormR_HeadRotation, MathHelper.ToRadians(-90), 0.05f * MIRIZOTimeEngine.TimeSpeed);

                // Both velocities are exactly 0 only after the clamp above, so the phase ends on
                // the first frame where both worms have stopped climbing.
                if (this.wormL_Velocity.Y == 0 && this.wormR_Velocity.Y == 0)
                {
                    this.introPhase++;
                    this.introTimer = 0;
                }
            }
            // 4 - Wait a bit, look at each other
            else if (this.introPhase == 4)
            {
                this.wormsMouthX = 3;
                this.wormL_HeadRotation = MathHelper.Lerp(this.wormL_HeadRotation, MathHelper.ToRadians(90), 0.05f * MIRIZOTimeEngine.TimeSpeed);
                this.wormR_HeadRotation = MathHelper.Lerp(this.wormR_HeadRotation, MathHelper.ToRadians(-90), 0.05f * MIRIZOTimeEngine.TimeSpeed);
                // Velocities are cleared every frame, so the only movement left is the single
                // gravity step that Update adds after this block.
                this.wormL_Velocity = Vector2.Zero;
                this.wormR_Velocity = Vector2.Zero;

                this.introTimer += elapsedTimeMilliseconds;
                // After 400 ms both yells fire together, once, on the frame the phase changes.
                if (this.introTimer > 400)
                {
                    // Yell the wormsface!
                    MIRIZOAudioEngine.PlaySound("Robo-Worms Pink Appear Yell", this.wormL_Position, 1f, -99f, true);
                    MIRIZOAudioEngine.PlaySound("Robo-Worms Yellow Appear Yell", this.wormR_Position, 1f, -99f, true);
                    this.introPhase++;
                    this.introTimer = 0;
                }
            }
            // 5 - Yell
            else if (this.introPhase == 5)
            {
                // One stronger shake at the start of the yell, guarded by the first-frame marker.
                if (this.introTimer == 0)
                {
                    GameState_Playing.Camera.Shake(64f, 0.98f);
                    this.introTimer = 1;
                }

                // Switches both mouths to frame column 0 for the 750 ms of the yell.
                this.wormsMouthX = 0;
                this.wormL_HeadRotation = MathHelper.Lerp(this.wormL_HeadRotation, MathHelper.ToRadians(90), 0.05f * MIRIZOTimeEngine.TimeSpeed);
                this.wormR_HeadRotation = MathHelper.Lerp(this.wormR_HeadRotation, MathHelper.ToRadians(-90), 0.05f * MIRIZOTimeEngine.TimeSpeed);
                this.wormL_Velocity = Vector2.Zero;
                this.wormR_Velocity = Vector2.Zero;

                this.introTimer += elapsedTimeMilliseconds;
                if (this.introTimer > 750)
                {
                    this.introPhase++;
                    this.introTimer = 0;
                }
            }
            // 6 - Sink back down into the ground
            else if (this.introPhase == 6)
            {
                // A small upward hop of 8, after which the heavier weight of 2.5 pulls both worms
                // back down. The timer is never advanced in this phase, so it stays at 1.
                if (this.introTimer == 0)
                {
                    this.wormL_Velocity.Y = -8;
                    this.wormR_Velocity.Y = -8;
                    this.introTimer = 1;
                }

                this.wormsMouthX = 3;
                this.wormsWeight = 2.50f;
                this.wormL_HeadRotation = MathHelper.Lerp(this.wormL_HeadRotation, 0, 0.05f * MIRIZOTimeEngine.TimeSpeed);
                this.wormR_HeadRotation = MathHelper.Lerp(this.wormR_HeadRotation, 0, 0.05f * MIRIZOTimeEngine.TimeSpeed);

                // The handoff waits until both worms are back below the 350 px line where they
                // started.
                if (this.wormL_Position.Y > this.BossRoom_MaxY + 350 && this.wormR_Position.Y > this.BossRoom_MaxY + 350)
                {
                    this.loopingCue_rumblePink.Volume = 0.0f;
                    this.loopingCue_rumbleYellow.Volume = 0.0f;

                    // The controller gets the same room bounds and is registered as the active
                    // boss before this intro removes itself.
                    var creator = MIRIZOEntityEngine.MakeGenericEntity<B_RoboWormController>(this.Center, Vector2.Zero);
                    creator.SetBossRoomDimensions(this.BossRoom_MinX, this.BossRoom_MaxX, this.BossRoom_MinY, this.BossRoom_MaxY);

                    MIRIZOBossEngine.GetInstance().RegisterBoss(creator);

                    // Passing false marks this as a scripted exit rather than a player kill.
                    this.die(false);
                }
            }

            base.Update(elapsedTimeMilliseconds);

            // Gravity integration: velocity first, then position, both scaled by the entity time
            // speed. A velocity set in the phase code above is used in this frame's move.
            this.wormL_Velocity += GameState_Playing.Gravity * this.wormsWeight * GetEntityTimeSpeed();
            this.wormL_Position += this.wormL_Velocity * GetEntityTimeSpeed();

            this.wormR_Velocity += GameState_Playing.Gravity * this.wormsWeight * GetEntityTimeSpeed();
            this.wormR_Position += this.wormR_Velocity * GetEntityTimeSpeed();
        }

        private void startFX(Vector2 fxPosition, Vector2 fxDirection)
        {
            this.fxPosition = fxPosition;
            this.fxDirection = MIRIZOUtility.SafeNormalize(fxDirection);
        }

        private void stopFX()
        {
            this.fxDirection = Vector2.Zero;
            this.fxPosition = new Vector2(-9999);
            this.fxTimer = 0;
        }

        protected override void die(bool killedByPlayer = true)
        {
            base.die(killedByPlayer);
        }

        private Vector2 WormL_MouthCenter
        {
            get
            {
                // The mouth sits at offset (44, -112), which is (11, -28) scaled by 4 to match the
                // sprite scale, rotated with the head. At +90 degrees this becomes (112, 44).
                return this.wormL_Position + Vector2.Transform(new Vector2(11, -28) * 4, Matrix.CreateRotationZ(this.wormL_HeadRotation));
            }
        }

        private Vector2 WormR_MouthCenter
        {
            get
            {
                // The mirror of the left mouth: (-44, -112) rotated by -90 degrees becomes (-112,
                // 44), so the two mouths face each other.
                return this.wormR_Position + Vector2.Transform(new Vector2(-11, -28) * 4, Matrix.CreateRotationZ(this.wormR_HeadRotation));
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Worm 1 (Pink)
            spriteBatch.Draw(this.spriteSheet, this.wormL_Position + new Vector2(0, 480), new Rectangle(0, 220, 86, 64), Color.White, 0.0f, new Vector2(43, 32), 4, SpriteEffects.None, 0);
            spriteBatch.Draw(this.spriteSheet, this.wormL_Position + new Vector2(0, 320), new Rectangle(0, 220, 86, 64), Color.White, 0.0f, new Vector2(43, 32), 4, SpriteEffects.None, 0);
            spriteBatch.Draw(this.spriteSheet, this.wormL_Position + new Vector2(0, 160), new Rectangle(0, 220, 86, 64), Color.White, 0.0f, new Vector2(43, 32), 4, SpriteEffects.None, 0);

            // The head is drawn after the body so it covers the top segment. It is rotated about
            // its centre (55, 55).
            spriteBatch.Draw(this.spriteSheet, this.wormL_Position, new Rectangle(0, 0, 110, 110), Color.White, this.wormL_HeadRotation, new Vector2(55, 55), 4, SpriteEffects.None, 0);
            // The mouth is drawn last, on top of the head, using the same rotation and scale.
            spriteBatch.Draw(this.spriteSheet, this.WormL_MouthCenter, new Rectangle(258 + this.wormsMouthX * 48, 220, 48, 60), Color.White, this.wormL_HeadRotation, new Vector2(24, 30), 4, SpriteEffects.None, 0);

            // Worm 2 (Yellow)
            spriteBatch.Draw(this.spriteSheet, this.wormR_Position + new Vector2(0, 480), new Rectangle(0, 220, 86, 64), Color.White, 0.0f, new Vector2(43, 32), 4, SpriteEffects.FlipHorizontally, 0);
            spriteBatch.Draw(this.spriteSheet, this.wormR_Position + new Vector2(0, 320), new Rectangle(0, 220, 86, 64), Color.White, 0.0f, new Vector2(43, 32), 4, SpriteEffects.FlipHorizontally, 0);
            spriteBatch.Draw(this.spriteSheet, this.wormR_Position + new Vector2(0, 160), new Rectangle(0, 220, 86, 64), Color.White, 0.0f, new Vector2(43, 32), 4, SpriteEffects.FlipHorizontally, 0);

            // The yellow head uses its own row at Y 110 and is also flipped.
            spriteBatch.Draw(this.spriteSheet, this.wormR_Position, new Rectangle(0, 110, 110, 110), Color.White, this.wormR_HeadRotation, new Vector2(55, 55), 4, SpriteEffects.FlipHorizontally, 0);
            spriteBatch.Draw(this.spriteSheet, this.WormR_MouthCenter, new Rectangle(258 + this.wormsMouthX * 48, 220, 48, 60), Color.White, this.wormR_HeadRotation, new Vector2(24, 30), 4, SpriteEffects.FlipHorizontally, 0);

            base.Draw(spriteBatch);
        }
    }
}
