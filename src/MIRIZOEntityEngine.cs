using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    /// <summary>
    /// Holds every entity of the level (players excepted), makes and recycles them, and updates
    /// and draws them. Dead entities stay in the pool and are brought back, through Initialize,
    /// by the next MakeGenericEntity of the same type. Entities made during a frame join the lists
    /// at the next Update or Draw, so the lists never change while they are being walked.
    /// </summary>
    public class MIRIZOEntityEngine
    {
        #region -- [ Singleton ] --------------------------------------------------------------------

        private static MIRIZOEntityEngine instance;

        private MIRIZOEntityEngine()
        {
        }

        public static MIRIZOEntityEngine GetInstance()
        {
            if (instance == null)
            {
                instance = new MIRIZOEntityEngine();
            }
            return instance;
        }
        #endregion
        #region -- [ Parameters ] -------------------------------------------------------------------

        /// <summary>
        /// Entities that neither always update nor always draw are updated and drawn only while
        /// their box is within these margins of the camera view. Drawing uses the larger margin
        /// because sprites are drawn bigger than the boxes.
        /// </summary>
        private const int UPDATE_MARGIN = 128;
        private const int DRAW_MARGIN = 512;

        // Every entity, dead ones included (the pool).
        private static List<Entity> allEntities = new List<Entity>();

        // Entities made since the lists were last walked.
        private static List<Entity> newEntities = new List<Entity>();

        // The entities alive at the start of this frame's Update.
        private static List<Entity> activeEntities = new List<Entity>();

        // Reused each draw, one layer at a time: entities keyed by draw order, then by place in
        // the pool.
        private static List<KeyValuePair<long, Entity>> drawList = new List<KeyValuePair<long, Entity>>();

        #endregion
        #region -- [ Properties ] --------------------------------------------------------------------

        public static List<Entity> ActiveEntities
        {
            get { return activeEntities; }
        }

        public static List<Entity> AllEntities
        {
            get { return allEntities; }
        }
        #endregion

        #region -- [ Making Entities ] ----------------------------------------------------------------

        /// <summary>
        /// Recycles a dead entity of exactly this type, or makes a new one, places it at center,
        /// initializes it and then gives it the velocity (Initialize zeroes velocity). Center and
        /// velocity default to zero.
        /// </summary>
        public static T MakeGenericEntity<T>(Vector2 center = default, Vector2 velocity = default) where T : Entity, new()
        {
            T entity = null;
            foreach (Entity e in allEntities)
            {
                if (!e.Alive && e.GetType() == typeof(T))
                {
                    entity = (T)e;
                    break;
                }
            }
            if (entity == null)
            {
                entity = new T();
                newEntities.Add(entity);
            }

            entity.Teleport(center);
            entity.Initialize();
            entity.Velocity = velocity;
            return entity;
        }

        /// <summary>
        /// A hitbox of the given size tied to owner, made at the owner's center. A solid hitbox is
        /// invincible: hits on it are passed to the owner as invincible hits.
        /// </summary>
        public static EnemyHitbox Make_EnemyHitbox(int width, int height, Enemy owner, bool solid = false)
        {
            EnemyHitbox hitbox = MakeGenericEntity<EnemyHitbox>(owner.Center, Vector2.Zero);
            hitbox.Width = width;
            hitbox.Height = height;
            hitbox.Owner = owner;
            hitbox.Invincible = solid;
            return hitbox;
        }

        /// <summary>
        /// Makes the invader class that the backpack and head call for: a shield or jetpack
        /// backpack (an air tank is the jetpack of a BlackOps head) decides first, then the head.
        /// A grenade weapon always means a BlackOps head, as the WeaponType setter has it. Idle
        /// bounds below zero mean the invader wanders. Every caller passes -999 for the last two
        /// values, which no invader reads. The invader gets an ordinary invader's health.
        /// </summary>
        public static E_InvaderBase Make_Invader(Vector2 center, Vector2 velocity, ReflectType invaderColour,
            InvaderHeadType headType, InvaderBackpackType backpackType, InvaderWeaponType weaponType,
            int idleMinX, int idleMaxX, int unusedA, int unusedB)
        {
            if (weaponType == InvaderWeaponType.Grenade) { headType = InvaderHeadType.BlackOps; }

            E_InvaderBase invader;
            if (backpackType == InvaderBackpackType.Shield)
                invader = MakeGenericEntity<E_Invader_Shield>(center, velocity);
            else if (backpackType == InvaderBackpackType.Jetpack || backpackType == InvaderBackpackType.AirTank)
                invader = MakeGenericEntity<E_Invader_Jetpack>(center, velocity);
            else if (headType == InvaderHeadType.Beret)
                invader = MakeGenericEntity<E_Invader_Officer>(center, velocity);
            else if (headType == InvaderHeadType.BlackOps)
                invader = MakeGenericEntity<E_Invader_BlackOps>(center, velocity);
            else
                invader = MakeGenericEntity<E_Invader_Grunt>(center, velocity);

            invader.InvaderColour = invaderColour;
            invader.HeadType = headType;
            invader.WeaponType = weaponType;
            invader.SetIdleBounds(idleMinX, idleMaxX);
            invader.RefreshHealth();
            return invader;
        }

        public static void Make_InvaderTurret(Vector2 center, ReflectType invaderColour, InvaderWeaponType weaponType, float aimRotationDeg)
        {
            E_Invader_Turret turret = MakeGenericEntity<E_Invader_Turret>(center, Vector2.Zero);
            turret.InvaderColour = invaderColour;
            turret.WeaponType = weaponType;
            turret.SetAimRotation(aimRotationDeg);
            turret.RefreshHealth();
        }
        #endregion

        #region -- [ Finding Entities ] ---------------------------------------------------------------

        /// <summary>
        /// Every living entity of type T (subclasses included), in a new list the caller may keep.
        /// </summary>
        public static List<T> FindAllActive<T>() where T : Entity
        {
            List<T> result = new List<T>();
            foreach (Entity e in allEntities)
            {
                if (e.Alive && e is T) { result.Add((T)e); }
            }
            foreach (Entity e in newEntities)
            {
                if (e.Alive && e is T) { result.Add((T)e); }
            }
            return result;
        }

        /// <summary>
        /// Every entity of type T, dead ones included.
        /// </summary>
        public static List<T> FindAll<T>() where T : Entity
        {
            List<T> result = new List<T>();
            foreach (Entity e in allEntities)
            {
                if (e is T) { result.Add((T)e); }
            }
            foreach (Entity e in newEntities)
            {
                if (e is T) { result.Add((T)e); }
            }
            return result;
        }
        #endregion

        #region -- [ Update and Draw ] ----------------------------------------------------------------

        /// <summary>
        /// Empties the pool; the level makes its entities again.
        /// </summary>
        public static void ClearEntities()
        {
            allEntities.Clear();
            newEntities.Clear();
            activeEntities.Clear();
            drawList.Clear();
        }

        private static void addNewEntities()
        {
            allEntities.AddRange(newEntities);
            newEntities.Clear();
        }

        private static bool isNearView(Entity e, int margin)
        {
            Rectangle viewArea = GameState_Playing.Camera.ViewArea;
            return e.MaxX >= viewArea.Left - margin && e.MinX <= viewArea.Right + margin
                && e.MaxY >= viewArea.Top - margin && e.MinY <= viewArea.Bottom + margin;
        }

        /// <summary>
        /// Updates every entity alive at the start of the frame that always updates or is near the
        /// view, each with the elapsed time scaled by its own time speed. Then the boss engine
        /// looks at the registered bosses.
        /// </summary>
        public static void Update(int elapsedTimeMilliseconds)
        {
            addNewEntities();

            activeEntities.Clear();
            foreach (Entity e in allEntities)
            {
                if (e.Alive) { activeEntities.Add(e); }
            }

            // Walked by index, so a level reset from inside an update (ClearEntities) ends the walk.
            for (int i = 0; i < activeEntities.Count; i++)
            {
                Entity e = activeEntities[i];
                if (!e.Alive) { continue; }
                if (e.AlwaysUpdate || isNearView(e, UPDATE_MARGIN))
                {
                    e.Update(elapsedTimeMilliseconds * e.GetEntityTimeSpeed());
                }
            }

            MIRIZOBossEngine.GetInstance().Update();
        }

        /// <summary>
        /// Draws the living entities of one layer that always draw or are near the view, lowest
        /// draw order first; equal orders keep the order they were made in.
        /// </summary>
        private static void drawLayer(SpriteBatch spriteBatch, Entity.EntityDrawType drawType)
        {
            addNewEntities();

            drawList.Clear();
            for (int i = 0; i < allEntities.Count; i++)
            {
                Entity e = allEntities[i];
                if (e.Alive && e.DrawType == drawType && (e.AlwaysDraw || isNearView(e, DRAW_MARGIN)))
                {
                    drawList.Add(new KeyValuePair<long, Entity>(((long)e.GetDrawOrder() << 32) | (uint)i, e));
                }
            }
            drawList.Sort((a, b) => a.Key.CompareTo(b.Key));

            foreach (KeyValuePair<long, Entity> pair in drawList)
            {
                pair.Value.Draw(spriteBatch);
            }
        }

        /// <summary>
        /// Background entities (draw order -5000 or less), drawn by the level behind its tiles.
        /// </summary>
        public static void DrawBG(SpriteBatch spriteBatch)
        {
            drawLayer(spriteBatch, Entity.EntityDrawType.Background);
        }

        /// <summary>
        /// Normal entities, drawn before the players.
        /// </summary>
        public static void Draw(SpriteBatch spriteBatch)
        {
            drawLayer(spriteBatch, Entity.EntityDrawType.Normal);
        }

        /// <summary>
        /// Foreground entities (draw order 5000 or more), drawn over the players and the level.
        /// </summary>
        public static void DrawFG(SpriteBatch spriteBatch)
        {
            drawLayer(spriteBatch, Entity.EntityDrawType.Foreground);
        }
        #endregion
    }
}
