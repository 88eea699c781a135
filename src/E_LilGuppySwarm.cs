/*
 * Groups a number of E_LilGuppy entities under one invisible controller. The controller decides
 * when they all shoot together and removes itself once none are alive. The SpawnLilGuppies
 * overloads create the guppies at the swarm's center and keep them in guppyList. Update then
 * checks their state each frame and calls Shoot on every living guppy once attackTimer reaches the
 * guppy shot cooldown for the tier.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Bleed_II
{
    public class E_LilGuppySwarm : Enemy
    {
        float attackTimer;
        List<E_LilGuppy> guppyList = new List<E_LilGuppy>();

        public E_LilGuppySwarm()
            : base()
        {
            Width = 128;
            Height = 128;
            alwaysUpdate = true;
            collidesWithTiles = false;
            ignoreAllCollisions = true;

            maxHealth = 999; // manual death
        }

        public override void Initialize()
        {
            // Guppies from an earlier use are forgotten here; each SpawnLilGuppies call adds to
            // the list.
            guppyList.Clear();
            attackTimer = 0f;

            base.Initialize();
        }

        public void SpawnLilGuppies(int lilGuppyCount, ReflectType guppyColour)
        {
            for (int i = 0; i < lilGuppyCount; i++)
            {
                E_LilGuppy guppy = MIRIZOEntityEngine.MakeGenericEntity<E_LilGuppy>(Center, Vector2.Zero);
                guppy.GuppyColour = guppyColour;
                guppyList.Add(guppy);
            }
        }

        /// <summary>
        /// The first yellowCount guppies are yellow and the rest purple. Example: a count of 5 and
        /// yellowCount of 2 gives yellow, yellow, purple, purple, purple. A yellowCount of zero or
        /// less makes all of them purple.
        /// </summary>
        public void SpawnLilGuppies(int lilGuppyCount, int yellowCount)
        {
            ReflectType _guppyColour = ReflectType.Purple;
            for (int i = 0; i < lilGuppyCount; i++)
            {
                _guppyColour = ReflectType.Purple;
                if (yellowCount > 0)
                    _guppyColour = ReflectType.Yellow;
                yellowCount--;

                E_LilGuppy guppy = MIRIZOEntityEngine.MakeGenericEntity<E_LilGuppy>(Center, Vector2.Zero);
                guppy.GuppyColour = _guppyColour;
                guppyList.Add(guppy);
            }
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            // check death
            bool _no_guppies_alive = true;
            bool _all_guppies_ready = true;
            foreach (E_LilGuppy g in guppyList)
            {
                if (g.Alive)
                {
                    _no_guppies_alive = false;
                    if (!g.IsReadyToAttack)
                        _all_guppies_ready = false;
                }
            }
            // This is also true for an empty list, so a swarm with no guppies spawned dies on its
            // first Update.
            if (_no_guppies_alive)
            {
                die(false);
                return;
            }

            // fire check
            if ((!E_LilGuppy.LIL_GUPPIES_SHOOT) || (!_all_guppies_ready))
                attackTimer = 0f;

            // manage off_screen and fire tracking
            if ((Center.X > Game1.Camera.ViewArea.Right + 64) || (Center.X < Game1.Camera.ViewArea.Left - 64) || (Center.Y > Game1.Camera.ViewArea.Bottom + 64) || (Center.Y < Game1.Camera.ViewArea.Top - 64)) // off screen
                attackTimer = MIRIZODifficultyEngine.GetValue(E_LilGuppy._shotCooldown) - MIRIZODifficultyEngine.GetValue(E_LilGuppy._shotReactTime);

            attackTimer += elapsedTimeMilliseconds;
            if (attackTimer >= MIRIZODifficultyEngine.GetValue(E_LilGuppy._shotCooldown))
            {
                // The target is re-picked for each volley as the nearest player, and all living
                // guppies aim at it.
                GetNewPlayerTarget_Nearest();

                foreach (E_LilGuppy g in guppyList)
                {
                    if (g.Alive)
                        g.Shoot(PlayerTarget);
                }

                attackTimer = 0f;
            }

            // update all
            base.Update(elapsedTimeMilliseconds);
        }
    }
}
