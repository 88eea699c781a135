/*
 * Plays a screen transition in which black chevrons with long trails sweep diagonally up and to
 * the right from the left and bottom screen edges, and then a black overlay fades away.
 * GetInstance hands out one shared instance. FadeOut rebuilds the chevron list in three timed
 * waves. Update advances every chevron, and once all have travelled their full trail length it
 * clears them, makes the overlay opaque and moves to Waiting. FadeIn starts the overlay opaque,
 * and Update lowers its alpha until Done.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class Transition_Chevrons : MIRIZOTransition
    {
        /// <summary>
        /// GetInstance creates this lazily and every caller shares it, so each FadeOut has to
        /// rebuild the chevron list from scratch.
        /// </summary>
        private static Transition_Chevrons instance;

        /// <summary>
        /// One moving chevron: a square head plus a trail, travelling along a fixed diagonal from
        /// startPosition. offset is the signed distance travelled along Direction. It starts just
        /// behind the start point and is clamped at the trail length.
        /// </summary>
        private class Chevron
        {
            private Vector2 startPosition = Vector2.Zero;
            
            private int scale = 64;
            private float velocity = 4;
            /// <summary>
            /// A chevron must travel this distance before it counts as in position, and it is also
            /// the drawn length of its trail.
            /// </summary>
            private const int CHEVRON_TRAIL_LENGTH = 1500;
            private const float CHEVRON_BASE_VELOCITY = 192;
            /// <summary>
            /// These bounds are used by the parameterless constructor, and MAX_SCALE also
            /// normalises speed in the other constructor.
            /// </summary>
            private const float MIN_SCALE = 16;
            private const float MAX_SCALE = 64;
            private const int MIN_DELAY = 0;
            private const int MAX_DELAY = 250;

            private float offset;
            /// <summary>
            /// The diagonal of a scale-by-scale square, so scale 32 gives about 45.25. It is used
            /// as the trail width, and the chevron starts two diagonals behind its start point.
            /// </summary>
            private float chevronScale;
            /// <summary>
            /// Milliseconds left before the chevron starts moving, counted down by Update.
            /// </summary>
            private float delayTimer;

            public Chevron()
            {
                scale = MIRIZOGameStateEngine.MenuRandom.Next((int)MIN_SCALE, (int)MAX_SCALE);
                chevronScale = new Vector2(scale).Length();
                offset = -chevronScale * 2;

                // Speed per update is the base plus a random extra.
                velocity = CHEVRON_BASE_VELOCITY + MIRIZOGameStateEngine.MenuRandom.Next(0, 128);

                // Picks a random point, then snaps one coordinate so the chevron starts on either
                // the left edge or the bottom edge.
                startPosition = new Vector2(MIRIZOGameStateEngine.MenuRandom.Next(0, 640), MIRIZOGameStateEngine.MenuRandom.Next(360, 720));

                if (MIRIZOGameStateEngine.MenuRandom.Next(0, 2) == 0)
                {
                    startPosition.X = 0;
                }
                else
                {
                    startPosition.Y = 720;
                }

                delayTimer = MIRIZOGameStateEngine.MenuRandom.Next(0, MAX_DELAY);
            }

            /// <summary>
            /// FadeOut uses this constructor, with the caller choosing the size, start point and
            /// delay.
            /// </summary>
            public Chevron(int scale, Vector2 startPosition, float delayTime)
            {
                this.scale = scale;
                chevronScale = new Vector2(scale).Length();
                offset = -chevronScale * 2;

                // Speed scales with size but stays between 96 and 192 per update. Scale 32 gives
                // 192*32/64 = 96. Scale 128 gives 384, which is clamped to 192. Scale 16 gives 48,
                // which is raised to 96.
                velocity = MathHelper.Clamp(CHEVRON_BASE_VELOCITY * scale / MAX_SCALE, CHEVRON_BASE_VELOCITY * 0.5f, CHEVRON_BASE_VELOCITY);

                this.startPosition = startPosition;

                delayTimer = delayTime;
            }

            /// <summary>
            /// True once the chevron has travelled the full trail length; the transition waits for
            /// this on every chevron.
            /// </summary>
            public bool InPosition
            {
                get
                {
                    if (Math.Abs(offset) >= CHEVRON_TRAIL_LENGTH)
                    {
                        return true;
                    }
                    return false;
                }
            }

            private Vector2 Direction
            {
                get
                {
                    // Rotating (0, -1) by 60 degrees gives about (0.87, -0.5), a unit vector
                    // pointing right and up the screen. Every chevron shares this direction.
                    return Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(MathHelper.ToRadians(60)));
                }
            }

            private Vector2 Center
            {
                get
                {
                    // Current head position: offset steps along Direction from the start point, so
                    // a negative offset places the head before the start point, off the edge.
                    return startPosition + (Direction * offset);
                }
            }

            public void Update(float elapsedTimeMilliseconds)
            {
                // Movement is a fixed velocity per call and is not scaled by elapsed time; elapsed
                // time only counts down the delay. The call that brings the delay to zero or below
                // still returns without moving.
                if (delayTimer > 0)
                {
                    delayTimer -= elapsedTimeMilliseconds;
                    return;
                }
                // Example: a scale 32 chevron starts at offset about -90.5 and moves 96 per
                // update, so it reaches 1500 and is in position after 17 moving updates.
                offset = MathHelper.Clamp((offset + velocity), -CHEVRON_TRAIL_LENGTH, CHEVRON_TRAIL_LENGTH);
            }

            /// <summary>
            /// Draws the head rotated 45 degrees off the travel direction, then the trail along the
            /// travel direction at the same center, both in black.
            /// </summary>
            public void Draw(SpriteBatch spriteBatch)
            {
                spriteBatch.Draw(
                    Game1.Empty,
                    Center,
                    null,
                    Color.Black,
                    MIRIZOUtility.Vector2ToRadians(Direction) + MathHelper.ToRadians(45),
                    Vector2.One,
                    scale,
                    SpriteEffects.None,
                    0);

                spriteBatch.Draw(
                    Game1.Empty,
                    Center,
                    null,
                    Color.Black,
                    MIRIZOUtility.Vector2ToRadians(Direction),
                    new Vector2(1, 0),
                    new Vector2(chevronScale, CHEVRON_TRAIL_LENGTH),
                    SpriteEffects.None,
                    0);
            }
        }

        /// <summary>
        /// Alpha of the full-screen black overlay drawn over the chevrons: 0 while they sweep, 255
        /// once they cover the screen, then falling as the screen is revealed.
        /// </summary>
        private int blacknessAlpha = 0;

        private List<Chevron> chevronList = new List<Chevron>();

        private Transition_Chevrons()
        {
            Initialize();
        }

        public static Transition_Chevrons GetInstance()
        {
            if (instance == null)
            {
                instance = new Transition_Chevrons();
            }

            return instance;
        }

        protected override void Initialize()
        {
        }

        public override void FadeOut()
        {
            // The instance is reused, so any chevrons left from a previous run are discarded
            // first.
            chevronList.Clear();

            // Multiplier for the later waves' delays. The edge wave waits under 100 ms, the
            // staggered wave waits 75 to about 149 ms, and the clean-up wave waits 150 to about
            // 224 ms. The edge wave has three chevrons from the left edge in bands down the screen
            // and three from the bottom edge in bands across it, each with a random size of 16 or
            // more.
            float baseDelay = 0.75f;

            //Edges
            chevronList.Add(new Chevron((int)MIRIZOGameStateEngine.MenuRandom.Next(16, 48), new Vector2(0, (float)MIRIZOGameStateEngine.MenuRandom.Next(180, 360)), MIRIZOGameStateEngine.MenuRandom.Next(0, 100)));
            chevronList.Add(new Chevron((int)MIRIZOGameStateEngine.MenuRandom.Next(16, 48), new Vector2(0, (float)MIRIZOGameStateEngine.MenuRandom.Next(360, 540)), MIRIZOGameStateEngine.MenuRandom.Next(0, 100)));
            chevronList.Add(new Chevron((int)MIRIZOGameStateEngine.MenuRandom.Next(16, 48), new Vector2(0, (float)MIRIZOGameStateEngine.MenuRandom.Next(540, 720)), MIRIZOGameStateEngine.MenuRandom.Next(0, 100)));

            // Bottom-edge starts of the edge wave are spread over x 0 to 959 in three bands.
            chevronList.Add(new Chevron((int)MIRIZOGameStateEngine.MenuRandom.Next(16, 48), new Vector2((float)MIRIZOGameStateEngine.MenuRandom.Next(0, 320), 720), MIRIZOGameStateEngine.MenuRandom.Next(0, 100)));
            chevronList.Add(new Chevron((int)MIRIZOGameStateEngine.MenuRandom.Next(16, 48), new Vector2((float)MIRIZOGameStateEngine.MenuRandom.Next(320, 640), 720), MIRIZOGameStateEngine.MenuRandom.Next(0, 100)));
            chevronList.Add(new Chevron((int)MIRIZOGameStateEngine.MenuRandom.Next(16, 48), new Vector2((float)MIRIZOGameStateEngine.MenuRandom.Next(640, 960), 720), MIRIZOGameStateEngine.MenuRandom.Next(0, 100)));

            //Staggered
            chevronList.Add(new Chevron(
                (int)MIRIZOGameStateEngine.MenuRandom.Next(32, 48),
                new Vector2(0, (float)MIRIZOGameStateEngine.MenuRandom.Next(180, 720)),
                baseDelay * MIRIZOGameStateEngine.MenuRandom.Next(100, 200)));
            // The staggered wave adds larger chevrons from random heights on the left edge,
            // launched after the edge wave.
            chevronList.Add(new Chevron(
                (int)MIRIZOGameStateEngine.MenuRandom.Next(32, 48),
                new Vector2(0, (float)MIRIZOGameStateEngine.MenuRandom.Next(180, 720)),
                baseDelay * MIRIZOGameStateEngine.MenuRandom.Next(100, 200)));
            // Bottom-edge entries of the staggered wave may start anywhere from x 0 to 959.
            chevronList.Add(new Chevron(
                (int)MIRIZOGameStateEngine.MenuRandom.Next(32, 48),
                new Vector2((float)MIRIZOGameStateEngine.MenuRandom.Next(0, 960), 720),
                baseDelay * MIRIZOGameStateEngine.MenuRandom.Next(100, 200)));
            chevronList.Add(new Chevron(
                (int)MIRIZOGameStateEngine.MenuRandom.Next(32, 48),
                new Vector2((float)MIRIZOGameStateEngine.MenuRandom.Next(0, 960), 720),
                baseDelay * MIRIZOGameStateEngine.MenuRandom.Next(100, 200)));

            //Clean up
            chevronList.Add(new Chevron(128, new Vector2(1280, 720), baseDelay * MIRIZOGameStateEngine.MenuRandom.Next(200, 300)));
            // The clean-up wave places eight size-128 chevrons at regular points along the bottom
            // and left edges and launches them last. Each has a diagonal of about 181 and moves at
            // the 192 cap, so they sweep the screen before the transition can finish.
            chevronList.Add(new Chevron(128, new Vector2(960, 720), baseDelay * MIRIZOGameStateEngine.MenuRandom.Next(200, 300)));
            chevronList.Add(new Chevron(128, new Vector2(640, 720), baseDelay * MIRIZOGameStateEngine.MenuRandom.Next(200, 300)));
            chevronList.Add(new Chevron(128, new Vector2(320, 720), baseDelay * MIRIZOGameStateEngine.MenuRandom.Next(200, 300)));
            chevronList.Add(new Chevron(128, new Vector2(0, 720), baseDelay * MIRIZOGameStateEngine.MenuRandom.Next(200, 300)));
            chevronList.Add(new Chevron(128, new Vector2(0, 540), baseDelay * MIRIZOGameStateEngine.MenuRandom.Next(200, 300)));
            chevronList.Add(new Chevron(128, new Vector2(0, 360), baseDelay * MIRIZOGameStateEngine.MenuRandom.Next(200, 300)));
            chevronList.Add(new Chevron(128, new Vector2(0, 180), baseDelay * MIRIZOGameStateEngine.MenuRandom.Next(200, 300)));

            // The overlay stays transparent during the sweep, so only the chevrons cover the
            // screen.
            blacknessAlpha = 0;

            base.FadeOut();
        }

        public override void FadeIn()
        {
            // Fading in starts from a fully black overlay.
            blacknessAlpha = 255;
            base.FadeIn();
        }

        public override void Update(GameTime gameTime)
        {
            // Chevrons advance before the state check, so InPosition reflects this frame's
            // movement.
            foreach (Chevron c in chevronList)
            {
                // Passes the milliseconds component of the frame's elapsed time.
                c.Update(gameTime.ElapsedGameTime.Milliseconds);
            }

            switch (this.State)
            {
                case TransitionState.FadeOut:
                    // An empty list also counts as all in position, so the state moves on at once.
                    bool allInPosition = true;
                    foreach (Chevron c in chevronList){
                        if (!c.InPosition){
                            allInPosition = false;
                            break;
                        }
                    }

                    if (allInPosition)
                    {
                        // Once every chevron has covered its trail, the opaque overlay takes over
                        // the screen and the chevrons are dropped.
                        chevronList.Clear();
                        blacknessAlpha = 255;
                        this.state = TransitionState.Waiting;
                    }

                    break;
                case TransitionState.Waiting:
                    // In Waiting the overlay is held fully opaque, and in Done it is held fully
                    // clear.
                    blacknessAlpha = 255;
                    break;
                case TransitionState.FadeIn:
                    // Starting from 255 and falling 12 per update, the overlay reaches zero after
                    // 22 updates, then clamps to 0 and finishes.
                    blacknessAlpha -= 12;
                    if (blacknessAlpha <= 0)
                    {
                        blacknessAlpha = 0;
                        this.state = TransitionState.Done;
                    }
                    break;
                case TransitionState.Done:
                    blacknessAlpha = 0;
                    break;
            }

            base.Update(gameTime);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Chevrons are drawn first, and the overlay then covers the whole 1280 by 720 screen
            // on top of them.
            foreach (Chevron c in chevronList)
            {
                c.Draw(spriteBatch);
            }

            spriteBatch.Draw(
                Game1.Empty,
                new Rectangle(0, 0, 1280, 720),
                new Color(0, 0, 0, (int)(byte)blacknessAlpha)
                );

            base.Draw(spriteBatch);
        }
    }
}
