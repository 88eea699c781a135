/*
 * Draws a player character from a shared cinematic sprite sheet as an entity with entity
 * collisions turned off. SetPlayerType picks a 512×120 block of the sheet for the character class,
 * while GenericAnimate or RandomAnimate choose the row and frame inside that block. Draw then
 * renders the 38×60 frame at scale 4. Update switches gravity on or off from the Weightless flag
 * every frame, and landing or certain walk frames play environment sounds unless the global player
 * is a Player_Valentine. The White variants get two tinted glow passes drawn before the main
 * sprite.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Bleed_II
{
    public class PlayerCinematic : Entity
    {
        /// <summary>
        /// Read on every Update to set weight to 0 or 3, so changing it takes effect on the next
        /// frame.
        /// </summary>
        public bool Weightless = true;

        protected Texture2D spriteSheet = null;
        private float animTimer = 0;
        private int animFrameX = 0, animFrameY = 0, animationOffsetX = 0, animationOffsetY = 0;

        #region Constructors
        public PlayerCinematic()
            : base()
        {
            Width = 64;
            Height = 144;
            weight = 0.0f;
            alwaysUpdate = true;
            alwaysDraw = true;
            collidesWithTiles = true;
            collidesWithEntities = false;
            ignoreAllCollisions = true;
        }
        #endregion

        public override int GetDrawOrder()
        {
            return 1000;
        }

        protected override void loadContent()
        {
            // The sheet must be loaded before Draw, because every source rectangle indexes into
            // it.
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Cinematics/playerCinematics");
        }

        public override void Initialize()
        {
            animTimer = 0;
            animFrameX = 0;
            animFrameY = 0;
            weight = 0;
            Weightless = true;
            // Starts parked far off at -9999 until a caller moves it.
            center = new Vector2(-9999);

            animationOffsetX = 0;
            animationOffsetY = 0;

            base.Initialize();
        }

        /// <summary>
        /// Selects the sheet block as (animationOffsetX, animationOffsetY), in units of 512×120
        /// pixels. Inside each branch the P2 check is nested, so a P2 instance gets its own cell.
        /// For example, a Player_Valentine_P2 gives (1, 4), which puts the source origin at (512,
        /// 480). Any unlisted type uses (0, 0).
        /// </summary>
        public void SetPlayerType(Player player)
        {
            if (player is Player_Twyn)
            {
                animationOffsetX = 0;
                animationOffsetY = 1;
            }
            else if (player is Player_Rival || player is Player_RivalLimited)
            {
                animationOffsetX = 0;
                animationOffsetY = 2;
            }
            else if (player is Player_ClawedGirl)
            {
                if (player is Player_ClawedGirl_P2)
                {
                    animationOffsetX = 0;
                    animationOffsetY = 4;
                }
                else
                {
                    animationOffsetX = 0;
                    animationOffsetY = 3;
                }
            }
            else if (player is Player_Valentine)
            {
                if (player is Player_Valentine_P2)
                {
                    animationOffsetX = 1;
                    animationOffsetY = 4;
                }
                else
                {
                    animationOffsetX = 1;
                    animationOffsetY = 0;
                }
            }
            else if (player is Player_Plucky)
            {
                if (player is Player_Plucky_P2)
                {
                    animationOffsetX = 1;
                    animationOffsetY = 5;
                }
                else
                {
                    animationOffsetX = 1;
                    animationOffsetY = 1;
                }
            }
            else if (player is Player_White)
            {
                if (player is Player_White_P2)
                {
                    animationOffsetX = 0;
                    animationOffsetY = 5;
                }
                else
                {
                    animationOffsetX = 1;
                    animationOffsetY = 2;
                }
            }
            else
            {
                animationOffsetX = 0;
                animationOffsetY = 0;
            }
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            // Weight is reapplied every frame because Initialize and the flag can both change it.
            if (Weightless)
            {
                weight = 0;
            }
            else
            {
                weight = 3f;
            }

            // Reads onGround before the base update, so a landing shows up as a change from false
            // to true across that one call.
            bool onGroundBeforeUpdating = onGround;
            base.Update(elapsedTimeMilliseconds);
            if (!Weightless && !onGroundBeforeUpdating && onGround)
            {
                // The landing sound plays only when gravity is on and the global player is not a
                // Player_Valentine.
                if (!(Game1.Player is Player_Valentine))
                {
                    Player.PlayEnvironmentalSound_Land(Center, 0.85f);
                }
            }
        }

        private Color whiteGlowColour
        {
            get
            {
                // Takes the colour for the current style rank and forces alpha to 255.
                Color colour = Weapon_White.GetColourFromStyleRank(MIRIZOStyleEngine.StyleRank);
                return new Color((int)colour.R, (int)Weapon_White.GetColourFromStyleRank(MIRIZOStyleEngine.StyleRank).G, (int)Weapon_White.GetColourFromStyleRank(MIRIZOStyleEngine.StyleRank).B, 255);
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // These two cells are the ones SetPlayerType assigns to Player_White and
            // Player_White_P2, so only those characters get the glow.
            if (animationOffsetX == 1 && animationOffsetY == 2 || animationOffsetX == 0 && animationOffsetY == 5)
            {
                byte wideAlpha = 128;
                byte tightAlpha = 255;
                // Defaults of 128 and 255 are replaced by the live glow alphas when the global
                // player is a Player_White.
                if (Game1.Player is Player_White)
                {
                    wideAlpha = ((Player_White)Game1.Player).WhiteAlpha_WideGlow;
                    tightAlpha = ((Player_White)Game1.Player).WhiteAlpha_TightGlow;
                }

                // The glow frames come from a fixed block at (512, 360), the cell at (1, 3),
                // whatever the offsets. The wide pass uses scale 5 and the tight pass uses scale
                // 4, both tinted by style rank.
                spriteBatch.Draw(spriteSheet, Center, new Rectangle(512 + (animFrameX * 38), 360 + (animFrameY * 60), 38, 60), new Color((int)Weapon_White.GetColourFromStyleRank(MIRIZOStyleEngine.StyleRank).R, (int)Weapon_White.GetColourFromStyleRank(MIRIZOStyleEngine.StyleRank).G, (int)Weapon_White.GetColourFromStyleRank(MIRIZOStyleEngine.StyleRank).B, (int)wideAlpha),
                    rotation: 0, origin: new Vector2(38 / 2, 61 - 24), scale: 5, effects: SpriteEffects.None, layerDepth: 0.0f);
                spriteBatch.Draw(spriteSheet, Center, new Rectangle(512 + (animFrameX * 38), 360 + (animFrameY * 60), 38, 60), new Color((int)Weapon_White.GetColourFromStyleRank(MIRIZOStyleEngine.StyleRank).R, (int)Weapon_White.GetColourFromStyleRank(MIRIZOStyleEngine.StyleRank).G, (int)Weapon_White.GetColourFromStyleRank(MIRIZOStyleEngine.StyleRank).B, (int)tightAlpha),
                    rotation: 0, origin: new Vector2(38 / 2, 61 - 24), scale: 4, effects: SpriteEffects.None, layerDepth: 0.0f);
            }
            // The origin works out to (19, 37) because 38 / 2 is integer 19 and 61 - 24 is 37, so
            // Center sits 37 pixels down the frame before scaling.
            spriteBatch.Draw(spriteSheet, Center, new Rectangle(animationOffsetX * 512 + (animFrameX * 38), animationOffsetY * 120 + (animFrameY * 60), 38, 60), Color.White,
                rotation: 0, origin: new Vector2(38 / 2, 61 - 24), scale: 4, effects: SpriteEffects.None, layerDepth: 0.0f);
            base.Draw(spriteBatch);
        }

        /// <summary>
        /// On the ground, a horizontal speed above 1 plays row 1, frames 0–7 at 20 fps; otherwise
        /// it plays row 0, frames 6–8 at 8 fps. In the air the timer is cleared and a single row-0
        /// frame is chosen from vertical speed: 11 above 5, 9 below -5, and 10 in between.
        /// </summary>
        public void GenericAnimate(float elapsedTimeMilliseconds)
        {
            if (onGround)
            {
                Vector2 moveSpeed = Velocity;
                if (Math.Abs(moveSpeed.X) > 1)
                {
                    GenericAnimate(elapsedTimeMilliseconds, 1, 0, 7, 20);
                }
                else
                {
                    GenericAnimate(elapsedTimeMilliseconds, 0, 6, 8, 8);
                }
            }
            else
            {
                animTimer = 0;
                animFrameY = 0;

                Vector2 moveSpeed = Velocity;
                if (moveSpeed.Y > 5)
                {
                    animFrameX = 11;
                }
                else if (Velocity.Y < -5)
                {
                    animFrameX = 9;
                }
                else
                {
                    animFrameX = 10;
                }
            }
        }

        // use fps to determine how fast the animation plays, based on MILLISECONDS
        public void GenericAnimate(float elapsedTimeMilliseconds, int animFrameY, int minFrameX, int maxFrameX, int FPS)
        {
            this.animFrameY = animFrameY;

            // A frame rate of zero or less is raised to 1 so that the division below stays finite.
            if (FPS <= 0)
            { // for blocking a divide by 0 error
                FPS = 1;
            }
            animTimer += elapsedTimeMilliseconds;
            // The threshold is 1000 / FPS milliseconds, for example 50 ms at 20 fps or 125 ms at 8
            // fps.
            if (animTimer >= (1000.0f / FPS)) // 50 = 20fps
            {
                // Resets to 0 instead of subtracting, so overshoot is dropped and long frames
                // advance only one animation frame.
                animTimer = 0;
                animFrameX++;
            }

            // Wraps past the end and also snaps to minFrameX when the caller switches to a range
            // that does not contain the current frame.
            if (animFrameX < minFrameX || animFrameX > maxFrameX)
            {
                animFrameX = minFrameX;
            }
            // animTimer is 0 on the call where a frame just advanced (or after it was cleared in
            // the air), so the walk sound plays as frame 1 or 5 of row 1 begins.
            if (animTimer == 0 && animFrameY == 1)
            {
                if (animFrameX == 1 || animFrameX == 5)
                {
                    if (!(Game1.Player is Player_Valentine))
                    {
                        Player.PlayEnvironmentalSound_Walk(Center);
                    }
                }
            }
        }

        /// <summary>
        /// Picks a random frame in the inclusive range minFrameX..maxFrameX (Next's upper bound is
        /// exclusive, hence the +1). Because it only changes frames on each tick, no range check or
        /// footstep sound is needed.
        /// </summary>
        public void RandomAnimate(float elapsedTimeMilliseconds, int animFrameY, int minFrameX, int maxFrameX, int FPS)
        {
            this.animFrameY = animFrameY;

            if (FPS <= 0)
            { // for blocking a divide by 0 error
                FPS = 1;
            }
            animTimer += elapsedTimeMilliseconds;
            if (animTimer >= (1000.0f / FPS)) // 50 = 20fps
            {
                animTimer = 0;
                animFrameX = Game1.RandomNumber.Next(minFrameX, maxFrameX + 1);
            }
        }
    }
}
