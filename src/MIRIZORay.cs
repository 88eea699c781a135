/*
 * Casts a 2D ray from a start point along a direction and finds what it strikes first: solid cells
 * of the current level's collision grid, or entities, player hitboxes, shields and sword swipes,
 * each tested as an axis-aligned box. Each of the three public casts calls resetAll, stores the
 * origin and a normalised direction in fields, and then runs the shared horCheck and verCheck edge
 * tests, which read those fields. Every accepted hit must be closer than minLength and then lowers
 * it, so a pass that runs later only wins if its hit is nearer than everything found before it.
 * Every cast ends by writing EndPoint, Length and Rotation, which callers read back from the same
 * instance after the call returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace Bleed_II
{
    /// <summary>
    /// One instance holds the state of one cast at a time. A later call on the same object
    /// overwrites every output field, so read EndPoint, Length and Rotation before casting again.
    /// </summary>
    public class MIRIZORay
    {
        //  Length of the ray.
        public float Length;

        //  Rotation of the ray.
        public float Rotation;

        /// <summary>
        /// The entity that owns the nearest accepted hit of the current cast. resetAll sets it to
        /// null, and it is returned or inspected at the end of FindNearestEntity and FindCollision.
        /// </summary>
        private Entity finalEntity;

        /// <summary>
        /// Upper bound for every distance in this class. Requested caps are clamped to at most this
        /// value, several entity passes drop hits at or beyond it, and it is reported as Length
        /// when nothing is hit.
        /// </summary>
        private const int MAX_RAY_LENGTH = 3200;

        /// <summary>
        /// Ray origin of the current cast. horCheck and verCheck read it, so each public cast must
        /// set it before any edge test runs.
        /// </summary>
        private Vector2 position = Vector2.Zero;
        /// <summary>
        /// The normalised ray direction with Y pointing up, which is the reverse of screen space.
        /// Code that needs the screen-space direction negates Y again, as slopeIter and the
        /// dot-product vectors do.
        /// </summary>
        private Vector2 direction = Vector2.Zero;

        /// <summary>
        /// Scratch output of the latest edge test. It is only copied into finalResult when its
        /// distance beats minLength.
        /// </summary>
        private Vector2 currentResult = Vector2.Zero;
        /// <summary>
        /// The nearest accepted hit point so far. It stays Vector2.Zero when nothing is accepted.
        /// </summary>
        private Vector2 finalResult = Vector2.Zero;

        /// <summary>
        /// Scratch distance from position to currentResult, filled by Vector2.Distance.
        /// </summary>
        private float length = float.MaxValue;
        /// <summary>
        /// Distance of the nearest accepted hit. It starts at float.MaxValue, or at a clamped cap
        /// when one is given. Every pass compares against it, so a cap filters out far hits from
        /// the start, and a miss leaves it unchanged.
        /// </summary>
        private float minLength = float.MaxValue;

        /// <summary>
        /// The current sample point of the grid march, in screen space.
        /// </summary>
        private Vector2 tilePos = Vector2.Zero;
        /// <summary>
        /// The step added to tilePos on each march iteration: three quarters of a tile along the
        /// screen-space direction.
        /// </summary>
        private Vector2 slopeIter = Vector2.Zero;

        /// <summary>
        /// Where the ray ends after a cast. This is the hit point on a hit. On a miss it is a fixed
        /// marker, or a point placed at the capped length.
        /// </summary>
        public Vector2 EndPoint = Vector2.Zero;

        public MIRIZORay()
        {

        }


        /// <summary>
        /// Origin of the latest cast.
        /// </summary>
        public Vector2 StartPoint { get { return position; } }
        /// <summary>
        /// Returns the stored direction, which is normalised and has Y pointing up. It is not the
        /// screen-space vector that was passed in.
        /// </summary>
        public Vector2 Direction { get { return direction; } }


        /// <summary>
        /// Marches the grid to find the nearest solid tile. Optionally, shot-blocking world
        /// entities can then move that limit closer. Finally it gathers every enemy, enemy hitbox
        /// or world entity that has an edge hit nearer than the limit. The list is not sorted by
        /// distance, and the same entity can appear more than once, once for each of its edges that
        /// qualifies. EndPoint, Length and Rotation describe the limit, not the listed entities. A
        /// maxLength of zero or below means no cap.
        /// </summary>
        public List<Entity> FindAllCollisions(Vector2 z_position, Vector2 z_direction, int maxLength = -1, bool checkWorldEntities = false)
        {
            // Collects the entities struck before the limit. The world-entity pass may clear it
            // and leave only its single nearest blocker.
            List<Entity> _list = new List<Entity>();

            // Callers pass a screen-space direction (down is positive Y); it is flipped here so that
            // direction holds Y pointing up before normalising, as the edge tests and Rotation read it.
            z_direction.Y *= -1;

            // Runs before any test, so a minLength or finalResult left from an earlier cast cannot
            // hide a hit or invent one.
            resetAll();

            // A positive maxLength becomes the starting minLength, so only hits strictly closer
            // than it are accepted.
            if (maxLength > 0)
            {
                // Clamped into 16..MAX_RAY_LENGTH and truncated to an integer. For example, 5000
                // becomes 3200, 10 becomes 16, and 200 stays 200.
                minLength = (int)MathHelper.Clamp(maxLength, 16, MAX_RAY_LENGTH);
            }

            position = z_position;
            direction = z_direction;
            // Normalising after the flip keeps the distances and slope math independent of how
            // long the caller's vector is.
            direction.Normalize();

            // The march starts at the ray origin itself, so a solid cell under the origin is found
            // on the first iteration.
            tilePos = position;
            // Each step is three quarters of a tile along the ray. Because that is shorter than a
            // tile, a ray running straight through a cell puts at least one sample inside it.
            slopeIter = direction * (GameState_Playing.TILE_SIZE * 0.75f);
            // direction has Y pointing up, so Y is flipped back here. The march moves in screen
            // space, the same space the grid is indexed in.
            slopeIter.Y *= -1;

            int _x = 0;
            int _y = 0;

            // The march runs only while the sample point lies strictly inside the camera's view
            // rectangle. Tiles off screen are never tested, and an origin outside the view skips
            // the grid entirely.
            while (tilePos.X < GameState_Playing.Camera.ViewArea.Right && tilePos.X > GameState_Playing.Camera.ViewArea.Left && tilePos.Y < GameState_Playing.Camera.ViewArea.Bottom && tilePos.Y > GameState_Playing.Camera.ViewArea.Top)
            {
                // The sample is divided by the tile size and clamped to the grid, so a point past
                // any edge reads the border cell. With T as the tile size, a sample at (2.5 T, 1.2
                // T) gives _x 2 and _y 1.
                _x = (int)MathHelper.Clamp(tilePos.X / GameState_Playing.TILE_SIZE, 0, GameState_Playing.CurrentLevel.Grid_Collision.GetLength(1) - 1);
                // GetLength(0) is the row count and GetLength(1) the column count, which matches
                // the [_y, _x] indexing below.
                _y = (int)MathHelper.Clamp(tilePos.Y / GameState_Playing.TILE_SIZE, 0, GameState_Playing.CurrentLevel.Grid_Collision.GetLength(0) - 1);

                // A value of 1 marks a cell that stops the ray. Any other value lets the march
                // continue.
                int _val = GameState_Playing.CurrentLevel.Grid_Collision[_y, _x];

                if (_val == 1)
                {
                    // A TileEntity represents the cell so that its box edges can be tested like
                    // any entity's. It is centred on the cell, so cell (3, 2) is centred at (3.5
                    // T, 2.5 T).
                    TileEntity _entity = new TileEntity();
                    _entity.Teleport(new Vector2(_x * GameState_Playing.TILE_SIZE + GameState_Playing.TILE_SIZE * 0.5f, _y * GameState_Playing.TILE_SIZE + GameState_Playing.TILE_SIZE * 0.5f));

                    // Top edge: horCheck intersects the line through the ray with y = MinY between
                    // MinX and MaxX. A hit closer than minLength becomes the current best and
                    // records this tile.
                    if (horCheck(new Vector2(_entity.MinX, _entity.MinY), new Vector2(_entity.MaxX, _entity.MinY), out currentResult))
                    {
                        Vector2.Distance(ref position, ref currentResult, out length);

                        if (length < minLength)
                        {
                            minLength = length;
                            finalResult = currentResult;
                            finalEntity = _entity;
                        }
                    }

                    // Bottom edge, with the same distance rule.
                    if (horCheck(new Vector2(_entity.MinX, _entity.MaxY), new Vector2(_entity.MaxX, _entity.MaxY), out currentResult))
                    {
                        Vector2.Distance(ref position, ref currentResult, out length);

                        if (length < minLength)
                        {
                            minLength = length;
                            finalResult = currentResult;
                            finalEntity = _entity;
                        }
                    }

                    // Left edge, tested with verCheck at x = MinX between MinY and MaxY.
                    if (verCheck(new Vector2(_entity.MinX, _entity.MinY), new Vector2(_entity.MinX, _entity.MaxY), out currentResult))
                    {
                        Vector2.Distance(ref position, ref currentResult, out length);

                        if (length < minLength)
                        {
                            minLength = length;
                            finalResult = currentResult;
                            finalEntity = _entity;
                        }
                    }

                    // Right edge, at x = MaxX.
                    if (verCheck(new Vector2(_entity.MaxX, _entity.MinY), new Vector2(_entity.MaxX, _entity.MaxY), out currentResult))
                    {
                        Vector2.Distance(ref position, ref currentResult, out length);

                        if (length < minLength)
                        {
                            minLength = length;
                            finalResult = currentResult;
                            finalEntity = _entity;
                        }
                    }

                    // The march stops at the first solid cell, so nothing behind it is tested.
                    break;
                }

                // Advance one step in screen space.
                tilePos += slopeIter;

                // A max length below float.MaxValue also ends the march once the sample point
                // passes that cap, since minLength already holds it.
                if (minLength < float.MaxValue && (tilePos - position).Length() > minLength)
                {
                    break;
                }
            }

            // _v1 will hold the ray's screen-space direction, and _v2 the unit vector from the
            // origin to a hit. Together they decide whether a hit lies in front of the origin.
            Vector2 _v1 = Vector2.Zero;
            Vector2 _v2 = Vector2.Zero;

            // Optional pass: world entities flagged BlocksBigShots act like walls and cut the
            // limit down to their nearest edge.
            if (checkWorldEntities)
            {
                foreach (Entity _e in MIRIZOEntityEngine.ActiveEntities)
                {
                    // Entities that ignore all collisions are skipped in every pass of this class.
                    if (_e.IgnoreAllCollisions)
                    {
                        continue;
                    }

                    // This pass only considers WorldEntity instances.
                    if (!(_e is WorldEntity))
                    {
                        continue;
                    }

                    // Only world entities that block big shots can shorten the ray here.
                    if (!((WorldEntity)_e).BlocksBigShots)
                    {
                        continue;
                    }

                    // Negating Y restores the screen-space direction, which is then compared
                    // against the offsets to the hits.
                    _v1 = new Vector2(direction.X, -direction.Y);
                    _v1.Normalize();

                    // Edge tests use the infinite line through the ray, so they can report a point
                    // behind the origin. The dot-product test below filters those out.
                    if (horCheck(new Vector2(_e.MinX, _e.MinY), new Vector2(_e.MaxX, _e.MinY), out currentResult))
                    {
                        _v2 = currentResult - position;
                        _v2.Normalize();

                        // Both vectors are unit length and lie on one line, so the dot is about +1
                        // ahead of the origin and -1 behind it. For example, origin (0, 0),
                        // direction (1, 0) and hit (-5, 0) give -1. A rejected edge also skips
                        // this entity's remaining edges, because continue moves on to the next
                        // entity.
                        if (Vector2.Dot(_v1, _v2) <= 0.0f)
                        {
                            continue;
                        }

                        Vector2.Distance(ref position, ref currentResult, out length);

                        if (length < minLength)
                        {
                            // A closer blocker lowers the limit and replaces the list with itself
                            // alone, so only the nearest blocker remains.
                            minLength = length;
                            finalResult = currentResult;
                            _list.Clear();
                            _list.Add(_e);
                        }
                    }

                    // Bottom edge, with the same in-front and distance rules.
                    if (horCheck(new Vector2(_e.MinX, _e.MaxY), new Vector2(_e.MaxX, _e.MaxY), out currentResult))
                    {
                        _v2 = currentResult - position;
                        _v2.Normalize();

                        if (Vector2.Dot(_v1, _v2) <= 0.0f)
                        {
                            continue;
                        }

                        Vector2.Distance(ref position, ref currentResult, out length);

                        if (length < minLength)
                        {
                            minLength = length;
                            finalResult = currentResult;
                            _list.Clear();
                            _list.Add(_e);
                        }
                    }

                    // Left edge, with the same rules.
                    if (verCheck(new Vector2(_e.MinX, _e.MinY), new Vector2(_e.MinX, _e.MaxY), out currentResult))
                    {

                        _v2 = currentResult - position;
                        _v2.Normalize();

                        if (Vector2.Dot(_v1, _v2) <= 0.0f)
                        {
                            continue;
                        }

                        Vector2.Distance(ref position, ref currentResult, out length);

                        if (length < minLength)
                        {
                            minLength = length;
                            finalResult = currentResult;
                            _list.Clear();
                            _list.Add(_e);
                        }
                    }

                    // Right edge, with the same rules.
                    if (verCheck(new Vector2(_e.MaxX, _e.MinY), new Vector2(_e.MaxX, _e.MaxY), out currentResult))
                    {
                        _v2 = currentResult - position;
                        _v2.Normalize();

                        if (Vector2.Dot(_v1, _v2) <= 0.0f)
                        {
                            continue;
                        }

                        Vector2.Distance(ref position, ref currentResult, out length);

                        if (length < minLength)
                        {
                            minLength = length;
                            finalResult = currentResult;
                            _list.Clear();
                            _list.Add(_e);
                        }
                    }
                }
            }

            // Second pass: enemies, enemy hitboxes and world entities are added when any edge is
            // hit before the limit set by tiles and blockers. minLength is not lowered here, so
            // several entities lined up along the ray are all listed.
            foreach (Entity _e in MIRIZOEntityEngine.ActiveEntities)
            {
                if (_e.IgnoreAllCollisions)
                {
                    continue;
                }

                // Other entity kinds never appear in the result.
                if (!(_e is Enemy || _e is EnemyHitbox || _e is WorldEntity))
                {
                    continue;
                }

                // Screen-space ray direction used for the in-front test.
                _v1 = new Vector2(direction.X, -direction.Y);
                _v1.Normalize();

                // Top edge. A hit behind the origin skips this entity's remaining edges.
                if (horCheck(new Vector2(_e.MinX, _e.MinY), new Vector2(_e.MaxX, _e.MinY), out currentResult))
                {
                    _v2 = currentResult - position;
                    _v2.Normalize();
                    
                    if (Vector2.Dot(_v1, _v2) <= 0.0f)
                    {
                        continue;
                    }

                    Vector2.Distance(ref position, ref currentResult, out length);

                    // The hit must be strictly closer than the limit, so an edge lying exactly at
                    // the wall or blocker hit is left out. Each edge that passes adds the entity
                    // again.
                    if (length < minLength)
                    {
                        _list.Add(_e);
                    }
                }

                if (horCheck(new Vector2(_e.MinX, _e.MaxY), new Vector2(_e.MaxX, _e.MaxY), out currentResult))
                {
                    _v2 = currentResult - position;
                    _v2.Normalize();
                    
                    if (Vector2.Dot(_v1, _v2) <= 0.0f)
                    {
                        continue;
                    }

                    Vector2.Distance(ref position, ref currentResult, out length);

                    if (length < minLength)
                    {
                        _list.Add(_e);
                    }
                }

                if (verCheck(new Vector2(_e.MinX, _e.MinY), new Vector2(_e.MinX, _e.MaxY), out currentResult))
                {
                    _v2 = currentResult - position;
                    _v2.Normalize();

                    if (Vector2.Dot(_v1, _v2) <= 0.0f)
                    {
                        continue;
                    }

                    Vector2.Distance(ref position, ref currentResult, out length);

                    if (length < minLength)
                    {
                        _list.Add(_e);
                    }
                }

                if (verCheck(new Vector2(_e.MaxX, _e.MinY), new Vector2(_e.MaxX, _e.MaxY), out currentResult))
                {
                    _v2 = currentResult - position;
                    _v2.Normalize();

                    if (Vector2.Dot(_v1, _v2) <= 0.0f)
                    {
                        continue;
                    }

                    Vector2.Distance(ref position, ref currentResult, out length);

                    if (length < minLength)
                    {
                        _list.Add(_e);
                    }
                }
            }

            // minLength is below float.MaxValue after a tile or blocker hit, and also whenever a
            // positive maxLength was given.
            if (minLength < float.MaxValue)
            {
                EndPoint = finalResult;
                Length = (finalResult - position).Length();
                // Atan2 of the negated X and Y gives the angle that rotates (0, L) onto the
                // screen-space ray. A screen direction of down (0, 1) gives 0, and right (1, 0)
                // gives -π/2.
                Rotation = (float)Math.Atan2(-direction.X, -direction.Y);
            }
            else
            {
                // On a miss, EndPoint is the fixed point (-200, -200) and Length is the full
                // MAX_RAY_LENGTH. Rotation is still set from the direction.
                EndPoint = new Vector2(-200f);
                Length = MAX_RAY_LENGTH;
                Rotation = (float)Math.Atan2(-direction.X, -direction.Y);
            }

            return _list;
        }

        /// <summary>
        /// Returns the nearest enemy, enemy hitbox, world entity or solid tile along the ray, or
        /// null. Entities are tested first, with boxes grown by half a tile on every side and hits
        /// capped below MAX_RAY_LENGTH. The grid march runs afterwards, and a closer tile replaces
        /// the entity, in which case the TileEntity built for that cell is returned. EndPoint,
        /// Length and Rotation are set either way.
        /// </summary>
        public Entity FindNearestEntity(Vector2 z_position, Vector2 z_direction, int maxLength = -1)
        {
            z_direction.Y *= -1;

            resetAll();

            // As in FindAllCollisions, a positive maxLength is clamped to 16..MAX_RAY_LENGTH and
            // becomes the starting limit.
            if (maxLength > 0)
            {
                minLength = (int)MathHelper.Clamp(maxLength, 16, MAX_RAY_LENGTH);
            }

            position = z_position;
            direction = z_direction;
            direction.Normalize();

            // Padding of half a tile, in whole units, added around each entity box so that near
            // misses still count. With tile size T, an entity 10 units wide is tested as 10 + T
            // wide.
            int _checkBox = (int)GameState_Playing.TILE_SIZE / 2;

            Vector2 _v1 = Vector2.Zero;
            Vector2 _v2 = Vector2.Zero;

            foreach (Entity _e in MIRIZOEntityEngine.ActiveEntities)
            {
                if (_e.IgnoreAllCollisions)
                {
                    continue;
                }

                if (!(_e is Enemy || _e is EnemyHitbox || _e is WorldEntity))
                {
                    continue;
                }

                // Screen-space ray direction used for the in-front test.
                _v1 = new Vector2(direction.X, -direction.Y);
                _v1.Normalize();

                // Top edge of the padded box: raised by _checkBox and extended by _checkBox at
                // both ends.
                if (horCheck(new Vector2(_e.MinX - _checkBox, _e.MinY - _checkBox), new Vector2(_e.MaxX + _checkBox, _e.MinY - _checkBox), out currentResult))
                {
                    _v2 = currentResult - position;
                    _v2.Normalize();

                    // A hit at or behind the origin skips this entity's remaining edges.
                    if (Vector2.Dot(_v1, _v2) <= 0.0f)
                    {
                        continue;
                    }

                    Vector2.Distance(ref position, ref currentResult, out length);
                    // Hits at or past MAX_RAY_LENGTH are ignored even when no maxLength was given.
                    if (length < MAX_RAY_LENGTH)
                    {
                        if (length < minLength)
                        {
                            minLength = length;
                            finalResult = currentResult;
                            finalEntity = _e;
                        }
                    }
                }

                // Bottom edge, lowered by _checkBox.
                if (horCheck(new Vector2(_e.MinX - _checkBox, _e.MaxY + _checkBox), new Vector2(_e.MaxX + _checkBox, _e.MaxY + _checkBox), out currentResult))
                {
                    _v2 = currentResult - position;
                    _v2.Normalize();

                    if (Vector2.Dot(_v1, _v2) <= 0.0f)
                    {
                        continue;
                    }

                    Vector2.Distance(ref position, ref currentResult, out length);
                    if (length < MAX_RAY_LENGTH)
                    {
                        if (length < minLength)
                        {
                            minLength = length;
                            finalResult = currentResult;
                            finalEntity = _e;
                        }
                    }

                }

                // Left edge, moved outward by _checkBox.
                if (verCheck(new Vector2(_e.MinX - _checkBox, _e.MinY - _checkBox), new Vector2(_e.MinX - _checkBox, _e.MaxY + _checkBox), out currentResult))
                {
                    _v2 = currentResult - position;
                    _v2.Normalize();

                    if (Vector2.Dot(_v1, _v2) <= 0.0f)
                    {
                        continue;
                    }

                    Vector2.Distance(ref position, ref currentResult, out length);
                    if (length < MAX_RAY_LENGTH)
                    {
                        if (length < minLength)
                        {
                            minLength = length;
                            finalResult = currentResult;
                            finalEntity = _e;
                        }
                    }
                }

                // Right edge, moved outward by _checkBox.
                if (verCheck(new Vector2(_e.MaxX + _checkBox, _e.MinY - _checkBox), new Vector2(_e.MaxX + _checkBox, _e.MaxY + _checkBox), out currentResult))
                {
                    _v2 = currentResult - position;
                    _v2.Normalize();

                    if (Vector2.Dot(_v1, _v2) <= 0.0f)
                    {
                        continue;
                    }

                    Vector2.Distance(ref position, ref currentResult, out length);
                    if (length < MAX_RAY_LENGTH)
                    {
                        if (length < minLength)
                        {
                            minLength = length;
                            finalResult = currentResult;
                            finalEntity = _e;
                        }
                    }
                }
            }

            // Tiles are tested after entities and share minLength. A wall in front of an entity
            // takes the hit, while a wall behind it does not.
            tilePos = position;
            slopeIter = direction * (GameState_Playing.TILE_SIZE * 0.75f);
            slopeIter.Y *= -1;

            int _x;
            int _y;

            // This march is bounded only by the camera view and has no distance-based early exit,
            // but tile hits still have to beat minLength.
            while (tilePos.X < GameState_Playing.Camera.ViewArea.Right && tilePos.X > GameState_Playing.Camera.ViewArea.Left && tilePos.Y < GameState_Playing.Camera.ViewArea.Bottom && tilePos.Y > GameState_Playing.Camera.ViewArea.Top)
            {
                // The same clamped grid lookup as in FindAllCollisions.
                _x = (int)MathHelper.Clamp(tilePos.X / GameState_Playing.TILE_SIZE, 0, GameState_Playing.CurrentLevel.Grid_Collision.GetLength(1) - 1);
                _y = (int)MathHelper.Clamp(tilePos.Y / GameState_Playing.TILE_SIZE, 0, GameState_Playing.CurrentLevel.Grid_Collision.GetLength(0) - 1);

                int _val = GameState_Playing.CurrentLevel.Grid_Collision[_y, _x];

                if (_val == 1)
                {
                    // Cell box for the edge tests. If it ends up nearest, it is the entity this
                    // method returns.
                    TileEntity _entity = new TileEntity();
                    _entity.Teleport(new Vector2(_x * GameState_Playing.TILE_SIZE + GameState_Playing.TILE_SIZE * 0.5f, _y * GameState_Playing.TILE_SIZE + GameState_Playing.TILE_SIZE * 0.5f));

                    if (horCheck(new Vector2(_entity.MinX, _entity.MinY), new Vector2(_entity.MaxX, _entity.MinY), out currentResult))
                    {
                        Vector2.Distance(ref position, ref currentResult, out length);

                        if (length < minLength)
                        {
                            minLength = length;
                            finalResult = currentResult;
                            finalEntity = _entity;
                        }
                    }

                    if (horCheck(new Vector2(_entity.MinX, _entity.MaxY), new Vector2(_entity.MaxX, _entity.MaxY), out currentResult))
                    {
                        Vector2.Distance(ref position, ref currentResult, out length);

                        if (length < minLength)
                        {
                            minLength = length;
                            finalResult = currentResult;
                            finalEntity = _entity;
                        }
                    }

                    if (verCheck(new Vector2(_entity.MinX, _entity.MinY), new Vector2(_entity.MinX, _entity.MaxY), out currentResult))
                    {
                        Vector2.Distance(ref position, ref currentResult, out length);

                        if (length < minLength)
                        {
                            minLength = length;
                            finalResult = currentResult;
                            finalEntity = _entity;
                        }
                    }

                    if (verCheck(new Vector2(_entity.MaxX, _entity.MinY), new Vector2(_entity.MaxX, _entity.MaxY), out currentResult))
                    {
                        Vector2.Distance(ref position, ref currentResult, out length);

                        if (length < minLength)
                        {
                            minLength = length;
                            finalResult = currentResult;
                            finalEntity = _entity;
                        }
                    }

                    // Stops at the first solid cell.
                    break;
                }
                tilePos += slopeIter;
            }

            // A positive maxLength also makes minLength finite, so this branch can run while
            // finalEntity is still null.
            if (minLength < float.MaxValue)
            {
                EndPoint = finalResult;
                Length = (finalResult - position).Length();
                Rotation = (float)Math.Atan2(-direction.X, -direction.Y);
                return finalEntity;
            }
            else
            {
                // Miss: returns null, with EndPoint at (-999, -999) and Length at the full
                // maximum.
                Rotation = (float)Math.Atan2(-direction.X, -direction.Y);
                Length = MAX_RAY_LENGTH;
                EndPoint = new Vector2(-999f);
                return null;
            }
        }

        /// <summary>
        /// Laser cast. It finds the nearest of player hitboxes, laser blockers, matching Valentine
        /// shields, reflecting sword swipes and solid tiles, with each group switched on by its
        /// flag. The owning Player is returned only when the nearest hit is a PlayerHitbox. Any
        /// other hit returns null but still sets EndPoint and Length to that hit. A Valentine
        /// shield that ends nearest also receives AbsorbedLaser. An override of -1 means uncapped,
        /// and a positive override caps the ray.
        /// </summary>
        public Player FindCollision(Vector2 z_position, Vector2 z_direction, bool checkPlayer, bool checkLaserBlockers, bool checkTiles, int MAX_RAY_LENGTH_OVERRIDE, ReflectType thisLaserReflectType, bool checkValentine = false)
        {
            z_direction.Y *= -1;

            resetAll();

            // A positive override is clamped into 16..MAX_RAY_LENGTH in place, because the later
            // tile march and the final hit test read the clamped value.
            if (MAX_RAY_LENGTH_OVERRIDE > 0)
            {
                MAX_RAY_LENGTH_OVERRIDE = (int)MathHelper.Clamp(MAX_RAY_LENGTH_OVERRIDE, 16, MAX_RAY_LENGTH);
                // Starting limit: only hits strictly closer than the clamped override are
                // accepted.
                minLength = MAX_RAY_LENGTH_OVERRIDE + 0;
            }

            position = z_position;
            direction = z_direction;
            direction.Normalize();


            Vector2 _v1 = Vector2.Zero;
            Vector2 _v2 = Vector2.Zero;

            // Player hitboxes come first, each padded by 8 units on every side.
            if (checkPlayer)
            {
                int _checkBox = 8;

                // Hitboxes are tested unless the player is dodging and the current dodge is a
                // Dodge_Teleport. Any other dodge, or no dodge, can still be hit.
                if (!Game1.Player.DodgeEngine.InDodge || !(Game1.Player.DodgeEngine.CurrentDodge is Dodge_Teleport))
                {
                    foreach (PlayerHitbox _p in Game1.Player.HitboxEngine.HitboxList)
                    {
                        _v1 = new Vector2(direction.X, -direction.Y);
                        _v1.Normalize();

                        // Top edge of the padded hitbox. A hitbox spanning x 100..120 at top y 50
                        // is tested from 92 to 128 at y 42.
                        if (horCheck(new Vector2(_p.MinX - _checkBox, _p.MinY - _checkBox), new Vector2(_p.MaxX + _checkBox, _p.MinY - _checkBox), out currentResult))
                        {
                            _v2 = currentResult - position;
                            _v2.Normalize();

                            // A hit at or behind the origin skips this hitbox's remaining edges.
                            if (Vector2.Dot(_v1, _v2) <= 0.0f)
                            {
                                continue;
                            }

                            Vector2.Distance(ref position, ref currentResult, out length);
                            // Unlike the blocker, shield and sword passes, player hits have no
                            // MAX_RAY_LENGTH check; only minLength limits them.
                            if (length < minLength)
                            {
                                minLength = length;
                                finalResult = currentResult;
                                // finalEntity holds the PlayerHitbox, and its Owner is returned at
                                // the end if nothing closer replaces it.
                                finalEntity = _p;
                            }
                        }

                        if (horCheck(new Vector2(_p.MinX - _checkBox, _p.MaxY + _checkBox), new Vector2(_p.MaxX + _checkBox, _p.MaxY + _checkBox), out currentResult))
                        {
                            _v2 = currentResult - position;
                            _v2.Normalize();

                            if (Vector2.Dot(_v1, _v2) <= 0.0f)
                            {
                                continue;
                            }

                            Vector2.Distance(ref position, ref currentResult, out length);
                            if (length < minLength)
                            {
                                minLength = length;
                                finalResult = currentResult;
                                finalEntity = _p;
                            }

                        }

                        if (verCheck(new Vector2(_p.MinX - _checkBox, _p.MinY - _checkBox), new Vector2(_p.MinX - _checkBox, _p.MaxY + _checkBox), out currentResult))
                        {
                            _v2 = currentResult - position;
                            _v2.Normalize();

                            if (Vector2.Dot(_v1, _v2) <= 0.0f)
                            {
                                continue;
                            }

                            Vector2.Distance(ref position, ref currentResult, out length);
                            if (length < minLength)
                            {
                                minLength = length;
                                finalResult = currentResult;
                                finalEntity = _p;
                            }
                        }

                        if (verCheck(new Vector2(_p.MaxX + _checkBox, _p.MinY - _checkBox), new Vector2(_p.MaxX + _checkBox, _p.MaxY + _checkBox), out currentResult))
                        {
                            _v2 = currentResult - position;
                            _v2.Normalize();

                            if (Vector2.Dot(_v1, _v2) <= 0.0f)
                            {
                                continue;
                            }

                            Vector2.Distance(ref position, ref currentResult, out length);
                            if (length < minLength)
                            {
                                minLength = length;
                                finalResult = currentResult;
                                finalEntity = _p;
                            }
                        }
                    }
                }

                // Player two is only considered in co-op, with the same padding and rules as
                // player one.
                if (Game1.IsCoop)
                {
                    if (!Game1.PlayerTwo.DodgeEngine.InDodge || !(Game1.PlayerTwo.DodgeEngine.CurrentDodge is Dodge_Teleport))
                    {
                        //  Laser collision and checks for player two. Note: this ignoring needs to be updated if a new dodge can be teleported through.
                        foreach (PlayerHitbox _p in Game1.PlayerTwo.HitboxEngine.HitboxList)
                        {
                            _v1 = new Vector2(direction.X, -direction.Y);
                            _v1.Normalize();

                            if (horCheck(new Vector2(_p.MinX - _checkBox, _p.MinY - _checkBox), new Vector2(_p.MaxX + _checkBox, _p.MinY - _checkBox), out currentResult))
                            {
                                _v2 = currentResult - position;
                                _v2.Normalize();

                                if (Vector2.Dot(_v1, _v2) <= 0.0f)
                                {
                                    continue;
                                }

                                Vector2.Distance(ref position, ref currentResult, out length);
                                if (length < minLength)
                                {
                                    minLength = length;
                                    finalResult = currentResult;
                                    finalEntity = _p;
                                }
                            }

                            if (horCheck(new Vector2(_p.MinX - _checkBox, _p.MaxY + _checkBox), new Vector2(_p.MaxX + _checkBox, _p.MaxY + _checkBox), out currentResult))
                            {
                                _v2 = currentResult - position;
                                _v2.Normalize();

                                if (Vector2.Dot(_v1, _v2) <= 0.0f)
                                {
                                    continue;
                                }

                                Vector2.Distance(ref position, ref currentResult, out length);
                                if (length < minLength)
                                {
                                    minLength = length;
                                    finalResult = currentResult;
                                    finalEntity = _p;
                                }
                            }

                            if (verCheck(new Vector2(_p.MinX - _checkBox, _p.MinY - _checkBox), new Vector2(_p.MinX - _checkBox, _p.MaxY + _checkBox), out currentResult))
                            {
                                _v2 = currentResult - position;
                                _v2.Normalize();

                                if (Vector2.Dot(_v1, _v2) <= 0.0f)
                                {
                                    continue;
                                }

                                Vector2.Distance(ref position, ref currentResult, out length);
                                if (length < minLength)
                                {
                                    minLength = length;
                                    finalResult = currentResult;
                                    finalEntity = _p;
                                }
                            }

                            if (verCheck(new Vector2(_p.MaxX + _checkBox, _p.MinY - _checkBox), new Vector2(_p.MaxX + _checkBox, _p.MaxY + _checkBox), out currentResult))
                            {
                                _v2 = currentResult - position;
                                _v2.Normalize();

                                if (Vector2.Dot(_v1, _v2) <= 0.0f)
                                {
                                    continue;
                                }

                                Vector2.Distance(ref position, ref currentResult, out length);
                                if (length < minLength)
                                {
                                    minLength = length;
                                    finalResult = currentResult;
                                    finalEntity = _p;
                                }
                            }
                        }
                    }
                }
            }

            //  Check laser blockers
            if (checkLaserBlockers)
            {
                // Laser blockers are tested with their unpadded boxes.
                foreach (WE_LaserBlocker _blocker in MIRIZOEntityEngine.FindAllActive<WE_LaserBlocker>())
                {
                    _v1 = new Vector2(direction.X, -direction.Y);
                    _v1.Normalize();

                    // Top edge. A hit behind the origin skips this blocker's other edges.
                    if (horCheck(new Vector2(_blocker.MinX, _blocker.MinY), new Vector2(_blocker.MaxX, _blocker.MinY), out currentResult))
                    {
                        _v2 = currentResult - position;
                        _v2.Normalize();

                        if (Vector2.Dot(_v1, _v2) <= 0.0f)
                        {
                            continue;
                        }

                        Vector2.Distance(ref position, ref currentResult, out length);

                        // Hits at or past MAX_RAY_LENGTH are dropped, even when the cast is
                        // uncapped.
                        if (length < MAX_RAY_LENGTH)
                        {
                            if (length < minLength)
                            {
                                minLength = length;
                                finalResult = currentResult;
                                finalEntity = _blocker;
                            }
                        }
                    }

                    if (horCheck(new Vector2(_blocker.MinX, _blocker.MaxY), new Vector2(_blocker.MaxX, _blocker.MaxY), out currentResult))
                    {
                        _v2 = currentResult - position;
                        _v2.Normalize();

                        if (Vector2.Dot(_v1, _v2) <= 0.0f)
                        {
                            continue;
                        }

                        Vector2.Distance(ref position, ref currentResult, out length);

                        if (length < MAX_RAY_LENGTH)
                        {
                            if (length < minLength)
                            {
                                minLength = length;
                                finalResult = currentResult;
                                finalEntity = _blocker;
                            }
                        }
                    }

                    if (verCheck(new Vector2(_blocker.MinX, _blocker.MinY), new Vector2(_blocker.MinX, _blocker.MaxY), out currentResult))
                    {
                        _v2 = currentResult - position;
                        _v2.Normalize();

                        if (Vector2.Dot(_v1, _v2) <= 0.0f)
                        {
                            continue;
                        }

                        Vector2.Distance(ref position, ref currentResult, out length);

                        if (length < MAX_RAY_LENGTH)
                        {
                            if (length < minLength)
                            {
                                minLength = length;
                                finalResult = currentResult;
                                finalEntity = _blocker;
                            }
                        }
                    }

                    if (verCheck(new Vector2(_blocker.MaxX, _blocker.MinY), new Vector2(_blocker.MaxX, _blocker.MaxY), out currentResult))
                    {
                        _v2 = currentResult - position;
                        _v2.Normalize();

                        if (Vector2.Dot(_v1, _v2) <= 0.0f)
                        {
                            continue;
                        }

                        Vector2.Distance(ref position, ref currentResult, out length);

                        if (length < MAX_RAY_LENGTH)
                        {
                            if (length < minLength)
                            {
                                minLength = length;
                                finalResult = currentResult;
                                finalEntity = _blocker;
                            }
                        }
                    }
                }

                //  Valentine deflections. Player shield collision and checks.
                if (checkValentine)
                {
                    // Shields are only reached inside the laser-blocker branch, so checkValentine
                    // has no effect when checkLaserBlockers is false.
                    if (Game1.Player is Player_Valentine || (Game1.IsCoop && (Game1.PlayerTwo is Player_Valentine)))
                    {
                        // A Valentine qualifies only when IsShieldReadyToSwitch is true and its
                        // AttackType equals this laser's reflect type.
                        List<Player_Valentine> _valentineList = new List<Player_Valentine>();

                        if (Game1.Player is Player_Valentine)
                        {
                            if (((Player_Valentine)Game1.Player).IsShieldReadyToSwitch)
                            {
                                if (((Player_Valentine)Game1.Player).AttackType == thisLaserReflectType)
                                {
                                    _valentineList.Add((Player_Valentine)Game1.Player);
                                }
                            }
                        }

                        if (Game1.IsCoop && (Game1.PlayerTwo is Player_Valentine))
                        {
                            if (((Player_Valentine)Game1.PlayerTwo).IsShieldReadyToSwitch)
                            {
                                if (((Player_Valentine)Game1.PlayerTwo).AttackType == thisLaserReflectType)
                                {
                                    _valentineList.Add((Player_Valentine)Game1.PlayerTwo);
                                }
                            }
                        }

                        if (_valentineList.Count > 0)
                        {
                            // The shield box is padded by 32 on each side, four times the padding
                            // used for player hitboxes.
                            int _checkBox = 32;

                            foreach (Player_Valentine _p in _valentineList)
                            {
                                _v1 = new Vector2(direction.X, -direction.Y);
                                _v1.Normalize();

                                // Uses the shield bounds, not the entity's own MinX and MaxX.
                                if (horCheck(new Vector2(_p.ShieldMinX - _checkBox, _p.ShieldMinY - _checkBox), new Vector2(_p.ShieldMaxX + _checkBox, _p.ShieldMinY - _checkBox), out currentResult))
                                {
                                    _v2 = currentResult - position;
                                    _v2.Normalize();

                                    if (Vector2.Dot(_v1, _v2) <= 0.0f)
                                    {
                                        continue;
                                    }

                                    Vector2.Distance(ref position, ref currentResult, out length);
                                    if (length < MAX_RAY_LENGTH)
                                    {
                                        if (length < minLength)
                                        {
                                            minLength = length;
                                            finalResult = currentResult;
                                            // The Player_Valentine itself becomes finalEntity,
                                            // which triggers AbsorbedLaser if it stays nearest.
                                            finalEntity = _p;
                                        }
                                    }
                                }

                                if (horCheck(new Vector2(_p.ShieldMinX - _checkBox, _p.ShieldMaxY + _checkBox), new Vector2(_p.ShieldMaxX + _checkBox, _p.ShieldMaxY + _checkBox), out currentResult))
                                {
                                    _v2 = currentResult - position;
                                    _v2.Normalize();

                                    if (Vector2.Dot(_v1, _v2) <= 0.0f)
                                    {
                                        continue;
                                    }

                                    Vector2.Distance(ref position, ref currentResult, out length);
                                    if (length < MAX_RAY_LENGTH)
                                    {
                                        if (length < minLength)
                                        {
                                            minLength = length;
                                            finalResult = currentResult;
                                            finalEntity = _p;
                                        }
                                    }

                                }

                                if (verCheck(new Vector2(_p.ShieldMinX - _checkBox, _p.ShieldMinY - _checkBox), new Vector2(_p.ShieldMinX - _checkBox, _p.ShieldMaxY + _checkBox), out currentResult))
                                {
                                    _v2 = currentResult - position;
                                    _v2.Normalize();

                                    if (Vector2.Dot(_v1, _v2) <= 0.0f)
                                    {
                                        continue;
                                    }

                                    Vector2.Distance(ref position, ref currentResult, out length);
                                    if (length < MAX_RAY_LENGTH)
                                    {
                                        if (length < minLength)
                                        {
                                            minLength = length;
                                            finalResult = currentResult;
                                            finalEntity = _p;
                                        }
                                    }
                                }

                                if (verCheck(new Vector2(_p.ShieldMaxX + _checkBox, _p.ShieldMinY - _checkBox), new Vector2(_p.ShieldMaxX + _checkBox, _p.ShieldMaxY + _checkBox), out currentResult))
                                {
                                    _v2 = currentResult - position;
                                    _v2.Normalize();

                                    if (Vector2.Dot(_v1, _v2) <= 0.0f)
                                    {
                                        continue;
                                    }

                                    Vector2.Distance(ref position, ref currentResult, out length);
                                    if (length < MAX_RAY_LENGTH)
                                    {
                                        if (length < minLength)
                                        {
                                            minLength = length;
                                            finalResult = currentResult;
                                            finalEntity = _p;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                //  If a player melee sword swipe is up, check it for lasers.
                if (MIRIZODifficultyEngine.SWORD_CAN_REFLECT_LASERS)
                {
                    // Sword swipes are also reached only inside the laser-blocker branch, and only
                    // while SWORD_CAN_REFLECT_LASERS is on.
                    foreach (PlayerBullet_Katana_ReflectSwipe _sword in MIRIZOEntityEngine.FindAllActive<PlayerBullet_Katana_ReflectSwipe>())
                    {
                        // An unreflectable laser skips every sword.
                        if (thisLaserReflectType == ReflectType.Unreflectable)
                        {
                            continue;
                        }

                        // Swipes whose CanReflectLasers is false are skipped.
                        if (!_sword.CanReflectLasers)
                        {
                            continue;
                        }

                        // The reflect types must match, except that a sword whose own ReflectType
                        // is Unreflectable accepts any reflectable laser.
                        if (thisLaserReflectType != _sword.ReflectType && _sword.ReflectType != ReflectType.Unreflectable)
                        {
                            continue;
                        }

                        //  This is the flipped direction from the laser.
                        if (!MIRIZODifficultyEngine.IsReflectAccurate(_sword.Velocity, direction * new Vector2(1, -1)))
                        {
                            // The swing must also pass IsReflectAccurate against the laser's
                            // direction, or this sword is ignored.
                            continue;
                        }

                        _v1 = new Vector2(direction.X, -direction.Y);
                        _v1.Normalize();

                        // Sword edges are unpadded and capped below MAX_RAY_LENGTH, like blockers.
                        if (horCheck(new Vector2(_sword.MinX, _sword.MinY), new Vector2(_sword.MaxX, _sword.MinY), out currentResult))
                        {
                            _v2 = currentResult - position;
                            _v2.Normalize();

                            if (Vector2.Dot(_v1, _v2) <= 0.0f)
                            {
                                continue;
                            }

                            Vector2.Distance(ref position, ref currentResult, out length);

                            if (length < MAX_RAY_LENGTH)
                            {
                                if (length < minLength)
                                {
                                    minLength = length;
                                    finalResult = currentResult;
                                    // A winning sword makes the method return null, with EndPoint
                                    // on the sword's edge.
                                    finalEntity = _sword;
                                }
                            }
                        }

                        if (horCheck(new Vector2(_sword.MinX, _sword.MaxY), new Vector2(_sword.MaxX, _sword.MaxY), out currentResult))
                        {
                            _v2 = currentResult - position;
                            _v2.Normalize();

                            if (Vector2.Dot(_v1, _v2) <= 0.0f)
                            {
                                continue;
                            }

                            Vector2.Distance(ref position, ref currentResult, out length);

                            if (length < MAX_RAY_LENGTH)
                            {
                                if (length < minLength)
                                {
                                    minLength = length;
                                    finalResult = currentResult;
                                    finalEntity = _sword;
                                }
                            }

                        }

                        if (verCheck(new Vector2(_sword.MinX, _sword.MinY), new Vector2(_sword.MinX, _sword.MaxY), out currentResult))
                        {
                            _v2 = currentResult - position;
                            _v2.Normalize();

                            if (Vector2.Dot(_v1, _v2) <= 0.0f)
                            {
                                continue;
                            }

                            Vector2.Distance(ref position, ref currentResult, out length);

                            if (length < MAX_RAY_LENGTH)
                            {
                                if (length < minLength)
                                {
                                    minLength = length;
                                    finalResult = currentResult;
                                    finalEntity = _sword;
                                }
                            }
                        }

                        if (verCheck(new Vector2(_sword.MaxX, _sword.MinY), new Vector2(_sword.MaxX, _sword.MaxY), out currentResult))
                        {
                            _v2 = currentResult - position;
                            _v2.Normalize();

                            if (Vector2.Dot(_v1, _v2) <= 0.0f)
                            {
                                continue;
                            }

                            Vector2.Distance(ref position, ref currentResult, out length);

                            if (length < MAX_RAY_LENGTH)
                            {
                                if (length < minLength)
                                {
                                    minLength = length;
                                    finalResult = currentResult;
                                    finalEntity = _sword;
                                }
                            }
                        }
                    }
                }
            }

            // Tiles are tested last and only win when they are closer than everything found above.
            if (checkTiles)
            {
                tilePos = position;
                slopeIter = direction * (GameState_Playing.TILE_SIZE * 0.75f);
                slopeIter.Y *= -1;

                int _x = 0;
                int _y = 0;

                // The march distance is the clamped override, or MAX_RAY_LENGTH when the override
                // is zero or below. For example, -1 gives 3200 and 500 gives 500.
                int _MAX_RAY_LENGTH = Math.Min(MAX_RAY_LENGTH_OVERRIDE, MAX_RAY_LENGTH);

                if (_MAX_RAY_LENGTH <= 0)
                {
                    // Covers both the -1 uncapped case and any other non-positive override.
                    _MAX_RAY_LENGTH = MAX_RAY_LENGTH;
                }


                // This march is bounded by distance from the origin rather than by the camera
                // view, so tiles off screen are also tested.
                while ((tilePos - position).Length() <= _MAX_RAY_LENGTH)
                {
                    _x = (int)MathHelper.Clamp(tilePos.X / GameState_Playing.TILE_SIZE, 0, GameState_Playing.CurrentLevel.Grid_Collision.GetLength(1) - 1);
                    _y = (int)MathHelper.Clamp(tilePos.Y / GameState_Playing.TILE_SIZE, 0, GameState_Playing.CurrentLevel.Grid_Collision.GetLength(0) - 1);

                    int _val = GameState_Playing.CurrentLevel.Grid_Collision[_y, _x];

                    // Only the first solid cell is tested, as in the other marches.
                    if (_val == 1)
                    {
                        TileEntity _entity = new TileEntity();
                        // The same cell-centred box as in the other marches.
                        _entity.Teleport(new Vector2(_x * GameState_Playing.TILE_SIZE + GameState_Playing.TILE_SIZE * 0.5f, _y * GameState_Playing.TILE_SIZE + GameState_Playing.TILE_SIZE * 0.5f));

                        if (horCheck(new Vector2(_entity.MinX, _entity.MinY), new Vector2(_entity.MaxX, _entity.MinY), out currentResult))
                        {
                            // Tile hits here have no MAX_RAY_LENGTH check; minLength alone limits
                            // them.
                            Vector2.Distance(ref position, ref currentResult, out length);

                            if (length < minLength)
                            {
                                minLength = length;
                                finalResult = currentResult;
                                finalEntity = _entity;
                            }
                        }

                        if (horCheck(new Vector2(_entity.MinX, _entity.MaxY), new Vector2(_entity.MaxX, _entity.MaxY), out currentResult))
                        {
                            Vector2.Distance(ref position, ref currentResult, out length);

                            if (length < minLength)
                            {
                                minLength = length;
                                finalResult = currentResult;
                                finalEntity = _entity;
                            }
                        }

                        if (verCheck(new Vector2(_entity.MinX, _entity.MinY), new Vector2(_entity.MinX, _entity.MaxY), out currentResult))
                        {
                            Vector2.Distance(ref position, ref currentResult, out length);

                            if (length < minLength)
                            {
                                minLength = length;
                                finalResult = currentResult;
                                finalEntity = _entity;
                            }
                        }

                        if (verCheck(new Vector2(_entity.MaxX, _entity.MinY), new Vector2(_entity.MaxX, _entity.MaxY), out currentResult))
                        {
                            Vector2.Distance(ref position, ref currentResult, out length);

                            if (length < minLength)
                            {
                                minLength = length;
                                finalResult = currentResult;
                                finalEntity = _entity;
                            }
                        }

                        // Stops at the first solid cell.
                        break;
                    }

                    // Advance one step in screen space.
                    tilePos += slopeIter;
                }
            }

            // A hit counts when the cast is uncapped (-1) and anything was accepted, or when a hit
            // lies strictly under the positive cap. Because minLength starts at the cap, a miss
            // leaves it equal and fails the test. An override of 0, or a negative value other than
            // -1, never counts as a hit.
            if ((MAX_RAY_LENGTH_OVERRIDE == -1 && minLength < float.MaxValue) || (minLength < MAX_RAY_LENGTH_OVERRIDE))
            {
                EndPoint = finalResult;
                Length = (finalResult - position).Length();
                Rotation = (float)Math.Atan2(-direction.X, -direction.Y);

                // A Valentine shield that ends nearest absorbs the laser. It receives the
                // up-positive Direction property, not the screen-space vector.
                if (finalEntity is Player_Valentine)
                {
                    ((Player_Valentine)finalEntity).AbsorbedLaser(Direction);
                }

                if (finalEntity is PlayerHitbox)
                {
                    // The owner of the hitbox is the player that is returned.
                    return ((PlayerHitbox)finalEntity).Owner;
                }
                else
                {
                    // Blockers, shields, swords and tiles stop the laser without returning a
                    // player.
                    return null;
                }
            }
            else 
            {
                // Miss: Rotation is still derived from the direction so the beam can be drawn.
                Rotation = (float)Math.Atan2(-direction.X, -direction.Y);

                // A positive value here is the already clamped cap.
                if (MAX_RAY_LENGTH_OVERRIDE > 0)
                {
                    Length = MAX_RAY_LENGTH_OVERRIDE;
                    // The end point sits the full capped length along the ray, found by rotating
                    // (0, L) by Rotation. For a screen direction of right, Rotation is -π/2 and
                    // (0, 200) turns into (200, 0) past StartPoint.
                    EndPoint = StartPoint + Vector2.Transform(new Vector2(0, MAX_RAY_LENGTH_OVERRIDE), Matrix.CreateRotationZ(Rotation));
                }
                else
                {
                    Length = MAX_RAY_LENGTH;
                    // Uncapped miss: the fixed marker (-999, -999) with the full maximum length.
                    EndPoint = new Vector2(-999f);
                }

                return null;
            }
        }

        /// <summary>
        /// Clears the per-cast results so every public cast starts with no entity, no hit point and
        /// an unlimited minLength. position, direction and the march fields are not touched here;
        /// each cast overwrites them itself.
        /// </summary>
        private void resetAll()
        {
            finalEntity = null;

            currentResult = Vector2.Zero;
            finalResult = Vector2.Zero;

            length = float.MaxValue;
            minLength = float.MaxValue;
        }

        /// <summary>
        /// Intersects the infinite line through position along direction with the horizontal edge y
        /// = line_point1.Y. The point is accepted if its X lies between line_point1.X and
        /// line_point2.X inclusive, so point1 must be the left end. Example: origin (0, 0) and
        /// screen direction (1, 1) give slope 1, and an edge at y 10 from x 5 to 15 yields (10,
        /// 10). Points behind the origin are returned too, and callers filter them.
        /// </summary>
        private bool horCheck(Vector2 line_point1, Vector2 line_point2, out Vector2 intersectionPoint)
        {
            Vector2 _v1 = Vector2.Zero;

            float a1 = direction.Y;
            float b1 = direction.X;
            // c1 is zero for every edge passed in, since both ends share a Y. The parallel check
            // below therefore reduces to direction.Y being zero.
            float c1 = line_point1.Y - line_point2.Y;

            //  If it is parallel, it will never catch.
            if (a1 == 0.0f && c1 == 0.0f)
            {
                intersectionPoint = Vector2.Zero;
                return false;
            }

            // A vertical ray gets a tiny X component instead of dividing by zero. The resulting
            // huge slope puts the crossing at almost exactly the origin's X.
            if (b1 == 0.0f)
            {
                b1 = 0.0000001f;
            }

            // Negating a1 / b1 converts the up-positive direction back into a screen-space slope.
            float _m = -(a1 / b1);

            _v1.Y = line_point1.Y;
            // Solves y = position.Y + m (x - position.X) for x at the edge's Y.
            _v1.X = ((_v1.Y - position.Y) / _m) + position.X;

            // The range check is inclusive, so grazing an edge's corner counts as a hit.
            if (_v1.X >= line_point1.X && _v1.X <= line_point2.X)
            {
                intersectionPoint = _v1;

                return true;
            }

            intersectionPoint = Vector2.Zero;
            return false;
        }

        /// <summary>
        /// Intersects the ray's line with the vertical edge x = line_point1.X. The point is
        /// accepted if its Y lies between line_point1.Y and line_point2.Y inclusive, so point1 must
        /// be the upper end. Example: origin (0, 0), screen direction (1, 1) and an edge at x 20
        /// from y 0 to 30 give slope 1 and the hit (20, 20).
        /// </summary>
        private bool verCheck(Vector2 line_point1, Vector2 line_point2, out Vector2 intersectionPoint)
        {
            Vector2 _v1 = Vector2.Zero;

            float a1 = direction.X;
            float b1 = line_point1.X - line_point2.X;

            // A zero X component is replaced by a tiny value so the slope stays finite. A vertical
            // ray then lands far above or below any vertical edge unless that edge lies at the
            // origin's X.
            if (a1 == 0.0f)
            {
                a1 = 0.0000001f;
            }

            float _m = -(direction.Y / a1);

            if (a1 == 0.0f && b1 == 0.0f)
            {
                intersectionPoint = Vector2.Zero;
                return false;
            }

            // The crossing is taken at the edge's fixed X.
            _v1.X = line_point1.X;
            // Point-slope form evaluated at the edge's X, using the screen-space slope from above.
            _v1.Y = position.Y + _m * (_v1.X - position.X);

            // Inclusive range, so a hit exactly at a corner is accepted.
            if (_v1.Y >= line_point1.Y && _v1.Y <= line_point2.Y)
            {
                intersectionPoint = _v1;

                return true;
            }

            intersectionPoint = Vector2.Zero;
            return false;
        }
    }
}
