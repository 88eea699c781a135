/*
 * Defines the airship level and its timed spawn events, each of which counts down in milliseconds
 * and fires one action when its timer runs out. Every event derives from the abstract spawnEvent,
 * which owns the countdown and disables itself after firing, so each event fires at most once.
 * Subclasses override spawnEntity to change a bird or drone swarm's density or to create an
 * invader or drone, then call the base method to deactivate.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


namespace Bleed_II
{
   public class Level_Airship : Level
   {
       /// <summary>
       /// Adds no setup of its own beyond the base Level constructor.
       /// </summary>
       public Level_Airship() : base()
       {

       }

       #region LEVEL SETUP

       
       // ------------------------------------------------------------------------------
       protected abstract class spawnEvent
       {
           /// <summary>
           /// Starts at -1 so the event counts as inactive until the constructor sets a real time;
           /// it is reset to -1 after firing.
           /// </summary>
           private float spawnTimer = -1;

           public spawnEvent(int spawnTime)
           {
               this.spawnTimer = spawnTime;
           }

           /// <summary>
           /// Returns the remaining countdown truncated to whole milliseconds, not the original
           /// delay, because Update lowers the stored timer.
           /// </summary>
           public int SpawnTime {
               get { return (int)this.spawnTimer; }
           }

           /// <summary>
           /// A spawn time of zero or less makes the event inactive from the start, so it never
           /// fires.
           /// </summary>
           public bool IsActive {
               get {
                   if( this.spawnTimer > 0 )
                   {
                       return true;
                   }

                   return false;
               }
           }

           /// <summary>
           /// Subtracts the frame's elapsed time and fires once the timer reaches zero or below;
           /// for example, 1000 ms with 16 ms frames fires on the 63rd update.
           /// </summary>
           public void Update( float elapsedTimeMilliseconds )
           {
               if( IsActive == false )
               {
                   return;
               }

               this.spawnTimer -= elapsedTimeMilliseconds;

               if( this.spawnTimer <= 0 )
               {
                   spawnEntity();
               }
           }

           /// <summary>
           /// Setting -1 here is what keeps the event from firing again, so overrides must call
           /// this base method last.
           /// </summary>
           protected virtual void spawnEntity()
           {
               this.spawnTimer = -1;
           }
       }

       // ------------------------------------------------------------------------------
       protected class spawnEvent_SetBirdSwarmDensity : spawnEvent
       {
           private WE_BirdSwarmManager swarmManager;
           private float swarmDensity;

           public spawnEvent_SetBirdSwarmDensity( int spawnTime, WE_BirdSwarmManager swarmManager, float swarmDensity)
               : base(spawnTime)
           {
               this.swarmManager = swarmManager;
               this.swarmDensity = swarmDensity;
           }

           /// <summary>
           /// With a null manager the density change is skipped, but the event is still
           /// deactivated.
           /// </summary>
           protected override void spawnEntity()
           {
               if (this.swarmManager != null)
               {
                   this.swarmManager.SwarmDensity = this.swarmDensity;
               }

               base.spawnEntity();
           }
       }

       // ------------------------------------------------------------------------------
       protected class spawnEvent_JetpackInvaderBG : spawnEvent
       {
           private InvaderWeaponType invaderWeapon;
           private ReflectType invaderColour = ReflectType.Unreflectable;
           private Vector2 targetPosition = Vector2.Zero;

           public spawnEvent_JetpackInvaderBG( int spawnTime, ReflectType invaderColour, InvaderWeaponType invaderWeapon, Vector2 targetPosition )
               : base(spawnTime)
           {
               this.invaderColour = invaderColour;
               this.invaderWeapon = invaderWeapon;
               this.targetPosition = targetPosition;
           }

           /// <summary>
           /// The start point is the target plus 256 units along a unit vector that the utility
           /// computes from the target and the point (32, 18) in tiles.
           /// </summary>
           protected override void spawnEntity()
           {
               Vector2 startPosRelative = new Vector2(32.0f, 18.0f) * Game1.TileSize;
               Vector2 startPos = targetPosition + MIRIZOUtility.NormalizedVectorFacingTarget(targetPosition, startPosRelative) * 256.0f;
               E_Sky_JetpackInvader invader = MIRIZOEntityEngine.MakeGenericEntity<E_Sky_JetpackInvader>(startPos, Vector2.Zero);
               invader.SetParameters(this.invaderColour, this.invaderWeapon, this.targetPosition, 32 * Game1.TileSize, true);

               base.spawnEntity(); 
           }
       }

       /// <summary>
       /// Creates a swooping invader just off the camera's left edge, at one of two fixed heights.
       /// </summary>
       protected class spawnEvent_JetpackInvader_RearSwoop : spawnEvent
       {
           private bool spawnOnTop = false;
           private ReflectType invaderColour = ReflectType.Unreflectable;

           public spawnEvent_JetpackInvader_RearSwoop( int spawnTime, ReflectType invaderColour, bool spawnOnTop)
               : base(spawnTime)
           {
               this.invaderColour = invaderColour;
               this.spawnOnTop = spawnOnTop;
           }

           protected override void spawnEntity()
           {
               float yPos = 25 * Game1.TileSize;

               if( this.spawnOnTop )
               {
                   // Uses a height of 10 tiles when spawning on top; the default is 25 tiles.
                   yPos = 2 * 5 * Game1.TileSize;
               }
               // The x position is two tiles left of the camera's visible area, so the invader
               // appears from off screen.
               E_Sky_SwoopyInvader invader = MIRIZOEntityEngine.MakeGenericEntity<E_Sky_SwoopyInvader>(new Vector2(Game1.Camera.ViewArea.Left - 2 * Game1.TileSize, yPos), Vector2.Zero);
               invader.SetParameters(this.invaderColour, 40 * Game1.TileSize, -2 * Game1.TileSize, 32 * Game1.TileSize);

               base.spawnEntity();
           }
       }

       // ------------------------------------------------------------------------------
       protected class spawnEvent_SetDroneSwarmDensity : spawnEvent
       {
           private WE_Sky_DroneSwarmManager swarmManager;
           private float swarmDensity;

           public spawnEvent_SetDroneSwarmDensity( int spawnTime, WE_Sky_DroneSwarmManager swarmManager, float swarmDensity)
               : base(spawnTime)
           {
               this.swarmManager = swarmManager;
               this.swarmDensity = swarmDensity;
           }

           /// <summary>
           /// With a null manager the density change is skipped, but the event is still
           /// deactivated.
           /// </summary>
           protected override void spawnEntity()
           {
               if (this.swarmManager != null)
               {
                   this.swarmManager.SwarmDensity = this.swarmDensity;
               }

               base.spawnEntity();
           }
       }

       // ------------------------------------------------------------------------------
       protected class spawnEvent_AmbushDrone : spawnEvent
       {
           private ReflectType droneColour;
           private Vector2 spawnLocation = Vector2.Zero;

           /// <summary>
           /// The float time is cast to int, dropping any fraction, so 1500.9 becomes 1500 ms.
           /// </summary>
           public spawnEvent_AmbushDrone(float spawnTime, ReflectType droneColour, Vector2 spawnLocation)
               : base( (int)spawnTime )
           {
               this.spawnLocation = spawnLocation;
               this.droneColour = droneColour;
           }

           protected override void spawnEntity()
           {
               // The drone is placed at the given location with zero velocity, and its colour is
               // set after it is created.
               E_Sky_AmbushDrone ambush = MIRIZOEntityEngine.MakeGenericEntity<E_Sky_AmbushDrone>(this.spawnLocation, Vector2.Zero);
               ambush.EnemyColour = this.droneColour;

               base.spawnEntity(); 
           }
       }

       // ------------------------------------------------------------------------------
       protected class spawnEvent_SwarmDrone : spawnEvent
       {
           private float spawnY;
           private float moveSpeedX;
           private ReflectType droneColour;

           public spawnEvent_SwarmDrone( int spawnTime, float spawnY, float moveSpeedX, ReflectType droneColour)
               : base(spawnTime)
           {
               this.spawnY = spawnY;
               this.moveSpeedX = moveSpeedX;
               this.droneColour = droneColour;
           }

           /// <summary>
           /// Spawns at the camera's right edge at the stored height; the speed is negated, so a
           /// positive moveSpeedX sends the drone left.
           /// </summary>
           protected override void spawnEntity()
           {
               E_Sky_SwarmDrone drone = MIRIZOEntityEngine.MakeGenericEntity<E_Sky_SwarmDrone>( new Vector2( Game1.Camera.ViewArea.Right, this.spawnY ), new Vector2( -moveSpeedX, 0 ) );
               drone.SetParameters(this.droneColour, false);

               base.spawnEntity(); 
           }
       }

       #endregion
    }
}
