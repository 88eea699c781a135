/*
 * Keeps a fixed pool of firework effects and launches them across a background. A timer fires
 * single rockets at random intervals, and a taunt by either player fires a volley of five, limited
 * by a cooldown. Each pooled BE_7_Firework runs its own phase machine (idle, rising trail, burst
 * that grows then fades) and can be launched again once it is idle. Initialize must run first to
 * fill the pool, and a launch that finds no idle firework is dropped, not queued. Positions are
 * offsets from the manager's CenterFinal, which Draw passes down, and the burst frame and colour
 * may follow the player's character.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class BE_7_FireworksManager : BackgroundEntity
    {
        /// <summary>
        /// Passed to each launch as isSmall, which caps the burst scale at 5 instead of 8.
        /// </summary>
        private bool isFarAway = false;
        /// <summary>
        /// Counts up in milliseconds; after each launch it is reset to a negative value so that
        /// intervals vary.
        /// </summary>
        private float launchTimer = 0;
        /// <summary>
        /// Cooldown in milliseconds after a taunt volley; while it is above 0, taunts are ignored.
        /// </summary>
        private float tauntTimer = 0;

        private List<BE_7_Firework> fireworkList = new List<BE_7_Firework>();
        public BE_7_FireworksManager(Vector2 center) :
            base("Sprites/Levels/7_final_entities", center, 1, 4, BGTileSettings.None, Vector2.Zero) { }
        public void Initialize(bool isFarAway = false)
        {
            this.isFarAway = isFarAway;
            // Clearing first lets Initialize be called again without growing the pool past 10.
            fireworkList.Clear();

            //Each firework will live in a pre-defined list
            int fireworkCountLimit = 10;
            // The pool size caps how many fireworks can be in flight at once; a launch while all
            // 10 are busy does nothing.
            for (int i = 0; i < fireworkCountLimit; i++)
            {
                fireworkList.Add(new BE_7_Firework());
            }
        }
        public override void Update(float elapsedTimeMilliseconds)
        {
            //Bad timer system
            launchTimer += elapsedTimeMilliseconds;
            // After a reset to -r the timer needs r + 500 ms to fire again. Next(0, 2500) gives r
            // from 0 to 2499, so gaps run from 500 to 2999 ms, and the first launch comes 500 ms
            // after the timer starts at 0.
            if (launchTimer >= 500f)
            {
                // Horizontal offset from -1000 to 999, with the rocket starting at the manager's
                // height.
                launchFirework(Game1.RandomNumber.Next(-1000, 1000), 0);
                //we add a random number so the next firework occurs a bit later
                launchTimer = -Game1.RandomNumber.Next(0, 2500);
            }

            //Taunt firework
            if (tauntTimer > 0)
            {
                // While the cooldown runs, counting down is all that happens. A taunt held through
                // it starts a volley on the first update after the timer reaches 0 or below.
                tauntTimer -= elapsedTimeMilliseconds;
            }
            else
            if (Game1.Player.InTaunt == true)
            {
                // Player one is checked first; player two matters only in coop when player one is
                // not taunting, and either way one volley starts the same cooldown.
                launchManyFireworks();
            }
            else
            if (Game1.IsCoop == true)
            {
                //Player 2 taunting
                if (Game1.PlayerTwo.InTaunt == true)
                {
                    launchManyFireworks();
                }
            }

            //Update fireworks
            foreach (BE_7_Firework firework in fireworkList)
            {
                // Every firework is updated, idle ones included, which keeps their alpha at 0.
                firework.Update(elapsedTimeMilliseconds);
            }
            base.Update(elapsedTimeMilliseconds);
        }
        #region Fireworks
        /// <summary>
        /// Takes the first idle firework in list order. The burst height is 700 to 1199 pixels
        /// above the start, since negative Y is up the screen.
        /// </summary>
        private void launchFirework(float offsetX, float offsetY)
        {
            foreach (BE_7_Firework firework in fireworkList)
            {
                if (firework.IsReadyToLaunch == true)
                {
                    firework.Launch(new Vector2(offsetX, offsetY), -Game1.RandomNumber.Next(700, 1200), isFarAway);
                    return;
                }
            }
        }
        private void launchManyFireworks()
        {
            // Fires only when the cooldown has run out; the caller checks the same condition.
            if (tauntTimer <= 0)
            {
                for (int i = -2; i <= 2; i++)
                {
                    // Five rockets at x about -800, -400, 0, 400 and 800, each shifted by -100 to
                    // 99, starting between 100 above and 599 below the centre. If fewer than five
                    // fireworks are idle, the extra launches are skipped.
                    this.launchFirework((400 * i) + Game1.RandomNumber.Next(-100, 100), Game1.RandomNumber.Next(-100, 600));
                }

                // The 5000 ms cooldown is set even when fewer than five rockets actually launched.
                tauntTimer = 5000;
            }
        }
        #endregion
        public override void Draw(SpriteBatch spriteBatch)
        {
            //Draw Fireworks on top
            foreach (BE_7_Firework firework in fireworkList)
            {
                // Each firework draws relative to this manager's CenterFinal, so moving the
                // manager moves every firework, those in flight included.
                firework.Draw(spriteBatch, BackgroundTexture, CenterFinal);
            }
        }

        /// <summary>
        /// One pooled effect. fireworkPhase 0 means idle and ready, 1 the rising trail, and any
        /// higher value (Update only sets 2) the burst that grows, holds and fades.
        /// </summary>
        public class BE_7_Firework
        {
            private Color fireworkColour = Color.White;
            private bool isSmall;
            private float scale;
            private float MAX_SCALE
            {
                get
                {
                    if (isSmall == true) { return 5f; }
                    return 8f;
                }
            }

            private Vector2 offsetFromParent = Vector2.Zero;

            private float fireworkTimer = 0;
            private int fireworkPhase = 0;

            /// <summary>
            /// Cell in a 3-column grid of 64-pixel frames starting at (50, 290) on the sheet; 0 is
            /// the plain burst and 1 to 7 come from the player type.
            /// </summary>
            private int fireworkIndex = 0;

            //1 Trail,
            //2 Expansion, 
            //3 Fade

            private float explodeOffsetY = 0;

            /// <summary>
            /// Alpha on a 0 to 255 scale; FireworkColour halves it when building the draw colour.
            /// </summary>
            private float alpha = 0;

            public BE_7_Firework() { }

            /// <summary>
            /// Used only on initialized, must not be called from outside
            /// </summary>
            public void Initialize()
            {
                // Returns to the idle phase; offset, index, colour and size keep their values
                // until the next Launch overwrites them.
                fireworkPhase = 0;
                fireworkTimer = 0;
                this.scale = 0;
                this.alpha = 0;
            }

            /// <summary>
            /// Index 7 gives column 1, row 2; index 5 gives column 2, row 1.
            /// </summary>
            private int FireworkFrameX { get { return fireworkIndex % 3; } }
            private int FireworkFrameY { get { return fireworkIndex / 3; } }
            /// <summary>
            /// 0 is plain
            /// </summary>
            private int getFireworkIndexFromPlayer(Player player)
            {
                // Every branch sets a value from 1 to 7, so a player-based firework never lands on
                // the plain index 0; Launch relies on this to tell whether a player was chosen.
                int index = 0;

                if (player is Player_Plucky) { index = 7; }
                else
                if (player is Player_Valentine) { index = 6; }
                else
                if (player is Player_White) { index = 5; }
                else
                if (player is Player_ClawedGirl) { index = 4; }
                else
                if (player is Player_Rival) { index = 3; }
                else
                if (player is Player_Twyn) { index = 2; }
                else
                { index = 1; }

                // Also sets the firework's colour to match the player, so index and colour are
                // picked together.
                this.fireworkColour = getColourFromPlayer(player);

                return index;
            }
            Color FireworkColour
            {
                get
                {
                    // Alpha 255 times 1 times 0.5 gives 127, so a firework is at most about half
                    // opaque.
                    return new Color(fireworkColour.R, fireworkColour.G, fireworkColour.B, (byte)(this.alpha * ALPHA_MULTIPLIER * 0.5f));
                }
            }

            /// <summary>
            /// Not passing player is assumed a firework explosion
            /// </summary>
            private Color getColourFromPlayer(Player player)
            {
                Color c = Color.White;

                // Player-specific colours, with separate ones for the second-player subclasses of
                // some characters; the type tests run in the same order as in
                // getFireworkIndexFromPlayer.
                if (player != null)
                {
                    if (player is Player_Plucky)
                    {
                        if (player is Player_Plucky_P2)
                        {
                            c = new Color(255, 28, 95);
                        }
                        else c = new Color(0, 192, 16);
                    }
                    else
                    
                    if (player is Player_Valentine)
                    {
                        if (player is Player_Valentine_P2)
                        {
                            c = new Color(255, 83, 0);
                        }
                        else
                        {
                            c = new Color(16, 176, 240);
                        }
                    }
                    else
                    if (player is Player_White)
                    {
                        c = new Color(192, 192, 192);
                    }
                    else
                    if (player is Player_ClawedGirl)
                    {
                        if (player is Player_ClawedGirl_P2)
                        {
                            c = new Color(255, 64, 150);
                        }
                        else
                        {
                            c = new Color(186, 62, 255);
                        }
                    }
                    else
                    if (player is Player_Rival)
                    {
                        c = new Color(224, 224, 32);
                    }
                    else
                    if (player is Player_Twyn)
                    {
                        c = new Color(224, 224, 32);
                    }
                    else
                    {
                        c = new Color(240, 24, 240);
                    }
                }
                else
                {
                    //Firework explosion
                    if (MIRIZOUtility.GetRandomBool() == true)
                    {
                        // With no player, a coin flip picks between the two fallback colours.
                        c = new Color(224, 224, 32);
                    }
                    else
                    { 
                        c = new Color(240, 24, 240); 
                    }
                }

                //Randomizer
                c.R = (byte)MathHelper.Clamp(c.R + Game1.RandomNumber.Next(-16, 16), 0, 255);
                // Each channel is shifted by -16 to 15 and clamped, so 255 + 15 stays 255 and 0 -
                // 16 stays 0; red is handled the same way on the line above.
                c.G = (byte)MathHelper.Clamp(c.G + Game1.RandomNumber.Next(-16, 16), 0, 255);
                c.B = (byte)MathHelper.Clamp(c.B + Game1.RandomNumber.Next(-16, 16), 0, 255);

                return c;
            }

            /// <summary>
            /// Firework is inactive and is ready to be exploded
            /// </summary>
            public bool IsReadyToLaunch
            {
                get
                {
                    if (fireworkPhase == 0)
                    {
                        return true;
                    }

                    return false;
                }
            }
            /// <summary>
            /// Initializes the explosion of the firework
            /// </summary>
            public void Launch(Vector2 offsetFromParent, float explodeOffsetY, bool isSmall)
            {
                // Launching a busy firework is ignored, which matches the manager's search for the
                // first ready one.
                if (this.IsReadyToLaunch == false)
                {
                    return;
                }

                this.isSmall = isSmall;

                this.offsetFromParent = offsetFromParent;
                this.explodeOffsetY = explodeOffsetY;
                // Enters the trail phase with scale and alpha at 0; Update then fades the trail
                // in.
                fireworkPhase = 1;
                fireworkTimer = 0;
                scale = 0;
                alpha = 0;

                this.fireworkIndex = 0;
                // When MIRIZOUtility.GetRandomBool(40) returns true, the burst uses player one's
                // frame and colour; in coop a further coin flip can replace them with player
                // two's.
                if (MIRIZOUtility.GetRandomBool(40) == true)
                {
                    //Any player
                    fireworkIndex = this.getFireworkIndexFromPlayer(Game1.Player);

                    //Player 2 chance
                    if (Game1.IsCoop == true)
                    {
                        if (MIRIZOUtility.GetRandomBool() == true)
                        {
                            fireworkIndex = this.getFireworkIndexFromPlayer(Game1.PlayerTwo);
                        }
                    }
                }

                //Default explosion
                if (fireworkIndex == 0)
                {
                    // An index still at 0 means no player was picked, so a fallback colour is
                    // chosen here; player-based launches have already set theirs.
                    fireworkColour = this.getColourFromPlayer(null);
                }
            }
            public void Update(float elapsedTimeMilliseconds)
            {
                //Constants
                float ySpeed = 12f;
                float expandSpeed = 0.25f;
                // Milliseconds the burst holds its alpha before it starts to fade.
                float expandMSWait = 400f;

                if (fireworkPhase == 0)
                {
                    // Keeps idle fireworks invisible.
                    alpha = 0f;
                }
                else
                if (fireworkPhase == 1)
                {
                    scale = 0;
                    // Fades in by 4 per step at TimeSpeed 1 and reaches 255 after 64 steps if the
                    // rise lasts that long.
                    alpha += 4f * MIRIZOTimeEngine.TimeSpeed;
                    if (alpha >= 255) { alpha = 255; }

                    // Moves 7.5 percent of the remaining gap, capped at 12 per step, both scaled
                    // by TimeSpeed. From 0 toward -1000 it moves 12 a step until the gap is 160
                    // (0.075 * 160 = 12), then slows.
                    offsetFromParent.Y += MathHelper.Clamp((MathHelper.Lerp(offsetFromParent.Y, this.explodeOffsetY, 0.075f) - offsetFromParent.Y), -ySpeed, ySpeed) * MIRIZOTimeEngine.TimeSpeed;

                    //Reached peak, explode
                    if (Math.Abs(offsetFromParent.Y - this.explodeOffsetY) < ySpeed * 2)
                    {
                        // The easing never closes the gap exactly, so the burst begins once the
                        // gap is under 24, twice ySpeed.
                        fireworkPhase += 1;
                        fireworkTimer = 0;
                        // The burst starts fully opaque whatever alpha the trail had reached.
                        alpha = 255;
                    }
                }
                else
                {
                    // Eases toward 8, or 5 for small fireworks, by 12.5 percent per step at
                    // TimeSpeed 1.
                    this.scale = MathHelper.Lerp(scale, MAX_SCALE, 0.125f * MIRIZOTimeEngine.TimeSpeed);
                    // Positive Y, so the burst sinks slowly, 0.25 per step.
                    this.offsetFromParent.Y += expandSpeed * MIRIZOTimeEngine.TimeSpeed;

                    fireworkTimer += elapsedTimeMilliseconds;
                    if (fireworkTimer >= expandMSWait)
                    {
                        // After the 400 ms hold, alpha drops by 4 per step; from 255 that takes 64
                        // steps at TimeSpeed 1.
                        alpha -= 4f * MIRIZOTimeEngine.TimeSpeed;
                        if (alpha <= 0)
                        {
                            alpha = 0;
                            scale = 0f;
                        }
                    }

                    //Fade out
                    if (alpha <= 0)
                    {
                        // Back to idle, so the manager can reuse this firework.
                        fireworkPhase = 0;
                        fireworkTimer = 0;
                    }
                }
            }

            private float ALPHA_MULTIPLIER { get { return 1f; } }
            public void Draw(SpriteBatch spriteBatch, Texture2D spriteSheet, Vector2 parentCenter)
            {
                //Small
                if (fireworkPhase == 1)
                {
                    // Trail: Game1.Empty scaled by 4, turned 45 degrees and tinted with the
                    // firework colour at the current offset.
                    spriteBatch.Draw(Game1.Empty, parentCenter + offsetFromParent, null, this.FireworkColour, MathHelper.ToRadians(45f), Vector2.One, 4, SpriteEffects.None, 0f);
                }
                else
                //Big
                if (fireworkPhase >= 1)
                {
                    // Reached only for phases above 1, so an idle firework draws nothing. The
                    // frame is centred on its (32, 32) origin, so scaling grows it outward from
                    // the burst point.
                    spriteBatch.Draw(
                        spriteSheet,
                        parentCenter + offsetFromParent,
                        new Rectangle(50 + (this.FireworkFrameX * 64), 290 + (this.FireworkFrameY * 64), 64, 64),
                        this.FireworkColour,
                        0f,
                        new Vector2(32, 32),
                        this.scale,
                        SpriteEffects.None, 0f);
                }
            }
        }
    }
}
