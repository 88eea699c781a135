/*
 * An invisible, non-colliding organizer for a falling row of guppies. SetParameters reads the boss
 * room bounds, so call it after they are set. It spawns the guppies across a range, fixes their
 * offsets, picks a safe X away from Valentine and one extra X, and clears or weakens the guppies
 * there before returning that X. Each Update drops dead guppies and teleports the rest to their
 * offsets. Command_Smash starts an accelerating descent that turns on tile collisions partway down
 * and ends the controller far below the room.
 */
using System;
namespace Bleed_II
{
    public class B_Valentine_PII_LilGuppyController : Boss
    {
        public B_Valentine_PII_LilGuppyController()
        {
            Width = 128; //Essentially used for flip position point only
            Height = 128;
            alwaysUpdate = true;
            ignoreAllCollisions = true;
            collidesWithTiles = false;
        }
        public override void Initialize()
        {
            guppyList.Clear();
            isSmashing = false;
            moveSpeed = 0;
            base.Initialize();
        }
        public int SetParameters(int guppyMinX, int guppyMaxX, int valentineX, int extraInvalidX)
        {
            center.X = Microsoft.Xna.Framework.MathHelper.Lerp(guppyMinX, guppyMaxX, 0.5f); //Middle of room

            // Example: a 1000 px range with 96 px spacing gives 10, so i runs -5..5 and makes 11
            // guppies at offsets -480 to 480. A count of 9 gives -4..4, still 9, so the row always
            // has an odd size and is centered.
            int numGuppies = Math.Abs(guppyMaxX - guppyMinX) / SPACE_BETWEEN_GUPPIES;
            guppyList.Clear();
            B_Valentine_PII_LilGuppy tempGuppy;
            for (int i = -(numGuppies / 2); i <= (numGuppies / 2); i++)
            {
                // Each guppy starts at the controller's Center and gets the room bounds, which its
                // floor handler uses for the impact sound.
                tempGuppy = MIRIZOEntityEngine.MakeGenericEntity<B_Valentine_PII_LilGuppy>(Center, Microsoft.Xna.Framework.Vector2.Zero);
                tempGuppy.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
                tempGuppy.OffsetX = (i * SPACE_BETWEEN_GUPPIES);
                tempGuppy.OffsetY = (Game1.RandomNumber.Next(-32, 32)); //For mismatched appearance
                guppyList.Add(tempGuppy);
            }
            // Must run before the safe-zone pass below, which compares each guppy's Center.X;
            // without it every guppy would still sit at the controller's center.
            PositionGuppies(); //Effectively makes them real

            /*
             * Pick a random location that is valid
             */

            int availableSpot = valentineX;
            int securityBreach = 32; //Act as a failsafe - how many times it can retrieve bad values
            // Starting at valentineX forces at least one random pick. Each of up to 32 tries draws
            // an X inside the room, inset by the radius. A pick near extraInvalidX is reset to
            // valentineX to force another try, except on the last try, where it is kept. If every
            // try stays near valentineX, the last pick is returned anyway.
            while (Math.Abs(availableSpot - valentineX) < SAFE_ZONE_RADIUS && securityBreach > 0)
            {
                availableSpot = Game1.RandomNumber.Next(BossRoom_MinX + SAFE_ZONE_RADIUS, BossRoom_MaxX - SAFE_ZONE_RADIUS);
                securityBreach--; //Decrease by one until protected
                //Make sure it's not too close to the extra invalid spot
                if (securityBreach > 0 && Math.Abs(availableSpot - extraInvalidX) < SAFE_ZONE_RADIUS)
                {
                    availableSpot = valentineX;
                }
            }

            //Punch through the nearby guppies according to the safe zone
            foreach (B_Valentine_PII_LilGuppy tempGuppy2 in guppyList)
            {
                // Guppies within the radius of the spot form the gap. They are made vulnerable if
                // the difficulty fills the zone, and removed silently otherwise.
                if (Math.Abs(tempGuppy2.Center.X - availableSpot) < SAFE_ZONE_RADIUS)
                {
                    if (SAFE_ZONE_HAS_GUPPIES == true)
                    {
                        tempGuppy2.MarkAsVulnerable();
                    }
                    else //No guppy - guppies are dying
                    {
                        tempGuppy2.KillMe_Silent(); //Silent - no particles, no audio
                    }
                }
            }

            return availableSpot;
        }
        public void PositionGuppies()
        {
            foreach (B_Valentine_PII_LilGuppy tempGuppy in guppyList)
            {
                tempGuppy.Teleport(Center + new Microsoft.Xna.Framework.Vector2(tempGuppy.OffsetX, tempGuppy.OffsetY));
            }
        }
        #region Difficulty Constants
        int SPACE_BETWEEN_GUPPIES
        {
            get
            {
                return MIRIZODifficultyEngine.GetValue(B_Valentine_PII._guppiesSpaceBetweenGuppies);
            }
        }
        int SAFE_ZONE_RADIUS
        {
            get
            {
                return MIRIZODifficultyEngine.GetValue(B_Valentine_PII._guppiesSafeZoneRadius);
            }
        }
        bool SAFE_ZONE_HAS_GUPPIES
        {
            get
            {
                return MIRIZODifficultyEngine.GetValue(B_Valentine_PII._guppiesSafeZoneFilled);
            }
        }
        int SMASH_SPEED
        {
            get
            {
                return MIRIZODifficultyEngine.GetValue(B_Valentine_PII._guppiesSmashSpeed);
            }
        }
        #endregion

        #region Triggers
        public void Command_Smash()
        {
            // Repeat calls are ignored while a smash runs; Initialize clears the flag.
            if (isSmashing == true)
            {
                return;
            }
            foreach (B_Valentine_PII_LilGuppy temp in guppyList)
            {
                // Snaps every guppy to the cap of 4: full brightness, DrawOrder.BeforeBoss, and
                // colliding.
                temp.DrawScale = 4;
            }
            isSmashing = true;
        }
        #endregion
        public void AllGuppies_ScaleUp()
        {
            foreach (B_Valentine_PII_LilGuppy temp in guppyList)
            {
                // Growth per call, clamped by DrawScale. From 3.25 at TimeSpeed 1 it takes 8 calls
                // to reach 4.
                temp.DrawScale += 0.1f * MIRIZOTimeEngine.TimeSpeed;
            }
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            #region Removal
            // Builds a new list instead of removing in place, because a foreach over guppyList
            // cannot change it. Null and dead guppies are dropped.
            System.Collections.Generic.List<B_Valentine_PII_LilGuppy> newListOfGuppies = new System.Collections.Generic.List<B_Valentine_PII_LilGuppy>();
            foreach (B_Valentine_PII_LilGuppy tempGuppy in guppyList)
            {
                if (tempGuppy != null && tempGuppy.Alive == true)
                {
                    newListOfGuppies.Add(tempGuppy);
                }
            }
            guppyList = newListOfGuppies;
            #endregion
            // Runs every update, smashing or not, so guppies follow the controller's center and
            // hold their offsets.
            PositionGuppies();

            if (isSmashing == true)
            {
                // Speed eases 7.5% of the way to SMASH_SPEED per update and is added to center.Y,
                // so the fall speeds up smoothly.
                moveSpeed = Microsoft.Xna.Framework.MathHelper.Lerp(moveSpeed, SMASH_SPEED, 0.075f * MIRIZOTimeEngine.TimeSpeed);
                center.Y += moveSpeed * MIRIZOTimeEngine.TimeSpeed;
                foreach (B_Valentine_PII_LilGuppy tempGuppy in guppyList)
                {
                    tempGuppy.RotationRad = Microsoft.Xna.Framework.MathHelper.Lerp(tempGuppy.RotationRad, 0, 0.15f * MIRIZOTimeEngine.TimeSpeed);
                }
                Microsoft.Xna.Framework.Vector2 screenCenter = Center;
                // The threshold is a quarter of the way down: with MinY 0 and MaxY 800, collisions
                // turn on once the center passes 200, and are set again on every later update.
                if (screenCenter.Y > Microsoft.Xna.Framework.MathHelper.Lerp((float)BossRoom_MinY, (float)BossRoom_MaxY, 0.25f))
                {
                    //Initalize Tiling subroutines now
                    foreach (B_Valentine_PII_LilGuppy tempGuppy in guppyList)
                    {
                        tempGuppy.TileCollisions_Enable();
                    }
                }
                // Ends the controller eight tiles below the room's bottom edge. Its die calls
                // KillMe on any guppy still listed, so those spawn particles.
                if (Center.Y > BossRoom_MaxY + (8 * Bleed_II.Game1.TileSize))
                {
                    die(false); //Cleanup - they should all be long gone
                }
            }
            else //Reset
            {
                moveSpeed = 0;
            }

            base.Update(elapsedTimeMilliseconds);
        }

        #region Die
        protected override void die(bool killedByPlayer = true)
        {
            foreach (B_Valentine_PII_LilGuppy tempGuppy in guppyList)
            {
                tempGuppy.KillMe(); //Die
            }
            guppyList.Clear(); //Remove all entities
            base.die(killedByPlayer);
        }
        public void KillMe()
        {
            die(false);
        }
        #endregion
        #region Variables
        System.Collections.Generic.List<B_Valentine_PII_LilGuppy> guppyList = new System.Collections.Generic.List<B_Valentine_PII_LilGuppy>();
        float moveSpeed = 0;
        bool isSmashing = false;
        #endregion
    }
}
