/*
 * Defines the state every dodge shares and the engine that keeps one active dodge per player.
 * DodgeEngine starts with a Dodge_Classic, swaps in another subclass when SetDodge is given a
 * PlayerDodgeType, and forwards Initiate, Interrupt, Reset and Update to whichever dodge is
 * current. Each subclass sets its own tuning in its constructor. dodgeTimer counting down above
 * zero is what makes InDodge true. dodgesRemaining gates initiation in the engine; the Classic,
 * Kick and Blast dodges decrement it in Initiate and refill it in their own Update.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    /// <summary>
    /// Base for all dodge types. It holds the timer, the charge count and the motion vector, plus
    /// tuning fields that subclass constructors overwrite before first use.
    /// </summary>
    public abstract class Dodge
    {
        // Owner of the Dodge.
        private Player owner;

        // Common Dodge stats.
        protected int dodgesRemaining;

        /// <summary>
        /// Milliseconds left in the active dodge. Any value above zero counts as in a dodge.
        /// </summary>
        protected float dodgeTimer;

        // Common Dodge constants.
        protected Vector2 DODGE_SPEED = new Vector2(20, 10);

        protected float AIR_CONTROL = 0.075f;
        protected int MAX_DODGES = 3;
        protected int DODGE_TIME = 140;
        protected bool CAN_SHOOT_WHILE_DODGING = true;
        protected int EXTRA_UPDATES = 1;

        /// <summary>
        /// Only exposed through InitiationCost and PersistCost; nothing in this class reads them.
        /// </summary>
        protected float initiationCost = 15;
        protected float persistCost = 1.75f;


        // Common ivar exposed to subclasses for particle effects.
        protected Vector2 dodgeVector = Vector2.Zero;

        #region Constructor
        public Dodge()
        {
        }
        #endregion

        #region Getters
        public Player Owner
        {
            get { return owner; }
        }

        public void SetOwner(Player owner)
        {
            this.owner = owner;
        }

        public Vector2 DodgeSpeed
        {
            get { return DODGE_SPEED; }
        }

        public int DodgeTime
        {
            get { return DODGE_TIME; }
        }

        public bool CanShootWhileDodging
        {
            get { return CAN_SHOOT_WHILE_DODGING; }
        }

        public int ExtraUpdates
        {
            get { return EXTRA_UPDATES; }
        }

        public float InitiationCost
        {
            get { return initiationCost; }
        }

        public float PersistCost
        {
            get { return persistCost; }
        }
        #endregion
        /// <summary>
        /// Sets 999 charges, but the subclass Update methods overwrite the count with MAX_DODGES
        /// whenever the owner is grounded or in free fall. The large count therefore lasts only
        /// until the next refill.
        /// </summary>
        public virtual void RestoreDodges_RoboWrynOnly()
        {
            dodgesRemaining = 999;
        }

        /// <summary>
        /// Keeps InDodge true for another 50 ms of countdown. Dodge_Blast overrides this to do
        /// nothing.
        /// </summary>
        public virtual void MaintainDodge_RoboWrynOnly()
        {
            dodgeTimer = 50;
        }

        #region Exposed Properties
        public Vector2 DodgeVector
        {
            get { return dodgeVector; }
        }

        public int DodgesRemaining
        {
            get { return dodgesRemaining; }
        }
        public float DodgeTimer
        {
            get { return dodgeTimer; }
        }
        #endregion

        #region Overridden Methods
        /// <summary>
        /// A full reset that also clears the charges, unlike Interrupt.
        /// </summary>
        public virtual void Reset()
        {
            dodgeTimer = 0;
            dodgesRemaining = 0;
            dodgeVector = Vector2.Zero;
        }

        /// <summary>
        /// Ends the dodge at once but keeps the remaining charges.
        /// </summary>
        public virtual void Interrupt()
        {
            dodgeTimer = 0;
            dodgeVector = Vector2.Zero;
        }

        public virtual void Initiate(Vector2 dodgeDirection)
        {
            // Subclass defined.
        }

        public virtual void Update(float elapsedTimeMilliseconds)
        {
            // Subclass defined.
        }
        #endregion
    }

    public class DodgeEngine
    {
        protected Dodge currentDodge;
        private Player owner;
        /// <summary>
        /// The order is create, then Reset, then SetOwner, so the dodge is never updated without an
        /// owner.
        /// </summary>
        public DodgeEngine(Player owner)
        {
            this.owner = owner;
            // There's always a default Dodge, the Classic Dodge.
            currentDodge = new Dodge_Classic();
            currentDodge.Reset();
            currentDodge.SetOwner(owner);
        }

        #region Exposed Properties
        public Dodge CurrentDodge
        {
            get { return currentDodge; }
        }

        public Vector2 DodgeVector
        {
            get { return currentDodge.DodgeVector; }
        }

        public int ExtraUpdates
        {
            get { return currentDodge.ExtraUpdates; }
        }

        /// <summary>
        /// True only while the current dodge's timer is above zero; the charge count plays no part.
        /// </summary>
        public bool InDodge
        {
            get
            {
                if (currentDodge.DodgeTimer > 0)
                { 
                    return true;
                }
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Maps the dodge object back to its enum value with is-checks. A null dodge or an unlisted
        /// subclass reports Classic.
        /// </summary>
        public virtual PlayerDodgeType GetCurrentDodgeType()
        {
            if (CurrentDodge == null)
            {
                return PlayerDodgeType.Classic;
            }
            else if (CurrentDodge is Dodge_Kick)
            {
                return PlayerDodgeType.Kick;
            }
            else if (CurrentDodge is Dodge_Teleport)
            {
                return PlayerDodgeType.Teleport;
            }
            else if (CurrentDodge is Dodge_Blast)
            {
                return PlayerDodgeType.EnergyBlast;
            }

            return PlayerDodgeType.Classic;
        }

        /// <summary>
        /// Any enum value without a branch falls back to Classic. The chosen type is written to the
        /// save data unless a replay is being watched.
        /// </summary>
        public virtual void SetDodge(PlayerDodgeType dodgeType)
        {
            if (dodgeType == PlayerDodgeType.Kick)
            {
                setDodge<Dodge_Kick>();
            }
            else if (dodgeType == PlayerDodgeType.Teleport)
            {
                setDodge<Dodge_Teleport>();
            }
            else if (dodgeType == PlayerDodgeType.EnergyBlast)
            {
                setDodge<Dodge_Blast>();
            }
            else
            {
                setDodge<Dodge_Classic>();
            }

            if (!MIRIZOReplayEngine.IsWatchingReplay)
            {
                MIRIZOSaveGameEngine.CurrentData.PreferredDodgeType = dodgeType;
            }
        }

        /// <summary>
        /// If the current dodge is already a T it is kept with its timer and charges. Otherwise the
        /// new instance starts with zero charges because of Reset.
        /// </summary>
        private void setDodge<T>() where T : Dodge, new()
        {
            // Create new Dodge if current Dodge is not the specified subclass.
            if (CurrentDodge is T)
            {
                return;
            }

            currentDodge = new T();
            currentDodge.Reset();
            currentDodge.SetOwner(owner);
        }

        public void InitiateCurrentDodge(Vector2 dodgeDirection)
        {
            // Blocks initiation when no charges are left. Subclass Initiate methods do not check
            // this themselves.
            if (CurrentDodge.DodgesRemaining <= 0)
            {
                return;
            }

            currentDodge.Initiate(dodgeDirection);
        }

        public void Interrupt()
        {
            currentDodge.Interrupt();
        }

        /// <summary>
        /// Ends the dodge, then clears charges and re-binds the owner, with the same steps the
        /// constructor applies to a new dodge.
        /// </summary>
        public void Reset()
        {
            Interrupt();
            CurrentDodge.Reset();
            CurrentDodge.SetOwner(owner);
        }

        public void Update(float elapsedTimeMilliseconds)
        {
            currentDodge.Update(elapsedTimeMilliseconds);
        }
    }
}
