/*
 * Shows a crowd-flash background layer that stays bright for a while after a trigger and then
 * fades out. Trigger sets alpha to 255 and starts an excitement countdown. While that countdown is
 * positive, Update keeps the alpha at full; after it runs out, Update lowers the alpha a little
 * each frame. Every 80 ms the layer also jumps to a new random horizontal spot. CalmDown shortens
 * a long countdown, Reset clears all three timers, and Draw is skipped when screen flashing is
 * turned off in the save data.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II
{
    public class BE_6_PhotoFlashes : BackgroundEntity
    {
        //DECLARATIONS=============================
        float flashFXTimer;

        float flashAlpha;

        float excitedTimer;

        //PROPERTIES==============================
        //------------------------------------------
        public bool IsExcited
        {
            get
            {
                // Reads as excited only while more than 50 ms of the countdown remain, not merely
                // while it is positive.
                if (excitedTimer > 50)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        //CONSTRUCTORS
        //------------------------------------
        public BE_6_PhotoFlashes() :
            base("Sprites/Backgrounds/6_arena/6_arena_bg_photoFlashes", new Vector2(0, 0), 0.95f, 4, BGTileSettings.Horizontal, Vector2.Zero)
        {

            
        }//end Constructors region

        public void Reset()
        {
            excitedTimer = 0;
            flashFXTimer = 0;
            flashAlpha = 0;
        }//end Reset

        /// <summary>
        /// The first 1250 ms of the given time are dropped. For example, Trigger(3000) leaves 1750
        /// ms of full brightness. Any value of 1250 or less leaves the countdown at or below zero,
        /// so fading starts on the next Update.
        /// </summary>
        public void Trigger(int excitedTime)
        {
            flashFXTimer = 0;
            flashAlpha = 255;
            excitedTimer = excitedTime - 1250;
        }

        public void CalmDown()
        {
            // Only caps the countdown and never lengthens it, so a countdown of 400 stays at 400.
            if (excitedTimer > 750)
            {
                excitedTimer = 750;
            }
        }//CalmDown

        //PHYSICS
        //------------------------------------
        public override void Update(float elapsedTimeMilliseconds)
        {
            //Update flash FX placement
                flashFXTimer += elapsedTimeMilliseconds;
                // The x range is 0 up to TextureWidth * Scale * 100, truncated to an int; a width
                // of 64 at Scale 1 gives 0..6399. The y position is always 48.
                if (flashFXTimer >= 80)
                {
                    this.CenterActual = new Vector2((float)Game1.RandomNumber.Next(0, (int)((float)TextureWidth * Scale * 100)), 48);
                    flashFXTimer = 0;
                }//flashFX change placement

                //Update dissipate/overrule timers

                if (excitedTimer > 0)
                {
                    flashAlpha = 255;
                    excitedTimer -= elapsedTimeMilliseconds;
                }
                else
                {
                    // The fade is scaled by time speed per frame rather than by elapsed
                    // milliseconds. It is not floored, so flashAlpha can keep going below zero.
                    flashAlpha -= (4f * MIRIZOTimeEngine.TimeSpeed);
                }


                //Overrule alpha
                Alpha = (Byte)MathHelper.Clamp(flashAlpha, 0, 48);
                
                
                

                //Update Base BG
            base.Update(elapsedTimeMilliseconds);
        }//end Update method

        //DRAWING
        //------------------------------------
        public override void Draw(SpriteBatch spriteBatch)
        {
            // Update still runs while drawing is skipped, so the timers stay current if the
            // setting changes.
            if (!MIRIZOSaveGameEngine.CurrentData.ScreenFlashingEnabled) { return; }

            base.Draw(spriteBatch);
        }//end Draw

    }//end BE_6_PhotoFlashes class
}
