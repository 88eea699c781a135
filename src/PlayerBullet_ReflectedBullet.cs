/*
 * Turns a reflected enemy bullet into a player bullet. SetProperties picks a size style and a
 * reflect type, and these decide the tile box (Width and Height), a larger entity box and radius,
 * the sprite strip, the damage and the death effects. Update does not move the bullet once but
 * runs simulatedBaseUpdate up to 1 + extraUpdates times; each step moves through tiles and then
 * tests active entities with simulatedCheckForCollisions. That test returns a push vector, which
 * onCollision receives. Initialize clears a pooled instance, and SetProperties then fills in the
 * style, because until then the draw region has zero size.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System;
using System.Collections.Generic;
using System.Linq;
using Steamworks;

namespace Bleed_II
{
    public class PlayerBullet_ReflectedBullet : PlayerBullet
    {
        /// <summary>
        /// Milliseconds since animOffset last flipped; it flips once this exceeds 50.
        /// </summary>
        private float animTimer = 0;
        private BulletStyle preservedBulletStyle = BulletStyle.Ball256;
        private ReflectType reflectType = ReflectType.Unreflectable;
        
        /// <summary>
        /// Top-left of the first frame of this bullet's two-frame strip; Draw adds animOffset frame
        /// widths to X.
        /// </summary>
        private Rectangle textureBounds = new Rectangle(0, 0, 0, 0);
        private Vector2 textureOrigin = Vector2.Zero;
        /// <summary>
        /// Current frame of the two-frame strip; only ever 0 or 1 after the first flip.
        /// </summary>
        private int animOffset = 1;
        
        //==============================
        public PlayerBullet_ReflectedBullet() : base()
        {
            // This weapon code is also passed to the first Ball256 explosion in die.
            weaponCode = 8;
            extraUpdates = 4; //Reflected bullets have greater range than normal bullets for some reason.
        }

        /// <summary>
        /// Side of the square box that SetProperties copies into Width and Height. Entities are
        /// instead tested against ENTITY_HITBOX_DIMENSIONS, which is larger for every style
        /// (Ball256: 80 against 224).
        /// </summary>
        private int TILE_HITBOX_DIMENSIONS
        {
            get
            {
                switch (preservedBulletStyle)
                {
                    case BulletStyle.Ball32: return 16;
                    case BulletStyle.Ball64: return 20;
                    case BulletStyle.Ball96: return 30;
                    case BulletStyle.Ball128: return 40;
                    case BulletStyle.Ball256: return 80;

                    case BulletStyle.Blast32: return 16;
                    case BulletStyle.Blast64: return 20;
                    case BulletStyle.Blast96: return 30;
                    case BulletStyle.Blast128: return 40;
                    // Any style not listed is sized like Ball256.
                    default: return 80;
                }
            }
        }
        /// <summary>
        /// Side of a square centred on Center, used in place of the real bounds for entity overlap
        /// tests through the simulatedMin/Max properties below.
        /// </summary>
        private int ENTITY_HITBOX_DIMENSIONS
        {
            get
            {
                switch (preservedBulletStyle)
                {
                    case BulletStyle.Ball32: return 32;
                    case BulletStyle.Ball64: return 56;
                    case BulletStyle.Ball96: return 80;
                    case BulletStyle.Ball128: return 112;
                    case BulletStyle.Ball256: return 224;

                    case BulletStyle.Blast32: return 40;
                    case BulletStyle.Blast64: return 64;
                    case BulletStyle.Blast96: return 80;
                    case BulletStyle.Blast128: return 120;
                    default: return 224;
                }
            }
        }

        /// <summary>
        /// Entity-box edges around Center. Halving is exact because every size is even; Ball64 at
        /// Center.X 500 gives 472 to 528.
        /// </summary>
        private float simulatedMinX
        {
            get { return Center.X - ENTITY_HITBOX_DIMENSIONS / 2; }
        }
        private float simulatedMaxX
        {
            get { return Center.X + ENTITY_HITBOX_DIMENSIONS / 2; }
        }
        private float simulatedMinY
        {
            get { return Center.Y - ENTITY_HITBOX_DIMENSIONS / 2; }
        }
        private float simulatedMaxY
        {
            get { return Center.Y + ENTITY_HITBOX_DIMENSIONS / 2; }
        }
        /// <summary>
        /// Broad-phase radius checked before the box test; each value is about the full diagonal of
        /// the matching entity box (Ball32: 32 × 1.414 ≈ 45).
        /// </summary>
        private float ENTITY_HITBOX_RADIUS
        {
            get
            {
                switch (preservedBulletStyle)
                {
                    case BulletStyle.Ball32: return 45;
                    case BulletStyle.Ball64: return 79;
                    case BulletStyle.Ball96: return 113;
                    case BulletStyle.Ball128: return 158;
                    case BulletStyle.Ball256: return 317;

                    case BulletStyle.Blast32: return 57;
                    case BulletStyle.Blast64: return 91;
                    case BulletStyle.Blast96: return 113;
                    case BulletStyle.Blast128: return 170;
                    default: return 317;
                }
            }
        }

        //==============================
        //V2.0.4 - Bullet Optimizations
        private Vector2 simulatedAdjVector = Vector2.Zero;
        /// <summary>
        /// Push vector built by simulatedCheckForCollisions; Vector2 is a struct, so the caller
        /// gets a copy, not this field.
        /// </summary>
        private Vector2 simulatedHelperVector = Vector2.Zero;
        //==============================

        //==============================
        public void SetProperties(BulletStyle bulletStyle, ReflectType reflectType)
        {
            // The style must be stored first, because the two hitbox properties read on the next
            // lines depend on it.
            this.preservedBulletStyle = bulletStyle;
            this.reflectType = reflectType;
            Width = TILE_HITBOX_DIMENSIONS;
            Height = TILE_HITBOX_DIMENSIONS;
            // A style with no case here keeps the previous textureBounds, textureOrigin and
            // damage.
            switch (bulletStyle)
            {
                case BulletStyle.Ball32:
                    textureBounds = new Rectangle(0, 996, 14, 14);
                    textureOrigin = new Vector2(7, 7);
                    damage = 8;
                    break;
                case BulletStyle.Ball64:
                    textureBounds = new Rectangle(815, 630, 20, 20);
                    textureOrigin = new Vector2(10, 10);
                    damage = 16;
                    break;
                case BulletStyle.Ball96:
                    textureBounds = new Rectangle(90, 950, 26, 26);
                    textureOrigin = new Vector2(13, 13);
                    damage = 16;
                    break;
                case BulletStyle.Ball128:
                    textureBounds = new Rectangle(638, 700, 34, 34);
                    textureOrigin = new Vector2(17, 17);
                    damage = 24;
                    break;
                case BulletStyle.Ball256:
                    textureBounds = new Rectangle(242, 674, 66, 66);
                    textureOrigin = new Vector2(33, 33);
                    damage = 48;
                    break;

                case BulletStyle.Blast32:
                    textureBounds = new Rectangle(0, 976, 14, 20);
                    textureOrigin = new Vector2(7, 10);
                    damage = 8;
                    break;
                case BulletStyle.Blast64:
                    textureBounds = new Rectangle(815, 602, 20, 28);
                    textureOrigin = new Vector2(10, 13);
                    damage = 16;
                    break;
                case BulletStyle.Blast96:
                    textureBounds = new Rectangle(90, 976, 26, 38);
                    textureOrigin = new Vector2(13, 21);
                    damage = 16;
                    break;
                case BulletStyle.Blast128:
                    textureBounds = new Rectangle(638, 650, 34, 50);
                    textureOrigin = new Vector2(17, 25);
                    damage = 24;
                    break;
            }
            // Each reflect type has its own two-frame strip further right: any other type at
            // offset 0, Reflectable two frame widths along, Unreflectable four. For Ball32
            // Reflectable, X goes from 0 to 28, so the frames sit at 28 and 42.
            if (reflectType == ReflectType.Reflectable)
            {
                textureBounds.X += textureBounds.Width * 2;
            }
            else if (reflectType == ReflectType.Unreflectable)
            {
                textureBounds.X += textureBounds.Width * 4;
            }
        }

        //==============================
        public override void Initialize()
        {
            // Puts every field back to its declared default so a reused instance does not keep the
            // last bullet's style, frame or vectors; base.Initialize runs last.
            preservedBulletStyle = BulletStyle.Ball256;
            reflectType = ReflectType.Unreflectable;
            
            textureBounds = new Rectangle(0, 0, 0, 0);
            textureOrigin = Vector2.Zero;
            animOffset = 1;
            animTimer = 0;

            simulatedAdjVector = Vector2.Zero;
            simulatedHelperVector = Vector2.Zero;

            base.Initialize();
        }
        
        //==============================
        public override void Update(float elapsedTimeMilliseconds)
        {
            // animOffset starts at 1, so the first flip after more than 50 ms gives 0, then 1, and
            // so on.
            animTimer += elapsedTimeMilliseconds;
            if (animTimer > 50)
            {
                animTimer = 0;
                animOffset += 1;
                if (animOffset > 1)
                {
                    animOffset = 0;
                }
            }

            //Range: the extra updates are just done here because the bullet has to go farther without making the pellet bigger.
            simulatedBaseUpdate(elapsedTimeMilliseconds);
            // The loop stops as soon as a step kills the bullet, so a dead bullet neither moves
            // nor collides again. With the constructor's extraUpdates of 4 this is at most five
            // steps per frame, and base.Update is not called here.
            for (int i = 0; i < extraUpdates; i += 1)
            {
                if (!Alive)
                {
                    break;
                }
                simulatedBaseUpdate(elapsedTimeMilliseconds);
            }
            
            //Disappear if off screen
            if (MaxX < GameState_Playing.Camera.ViewArea.Left - 640 || MinX > GameState_Playing.Camera.ViewArea.Right + 640 || MaxY < GameState_Playing.Camera.ViewArea.Top - 640 || MinY > GameState_Playing.Camera.ViewArea.Bottom + 640)
            {
                // The bullet is dropped once its bounds lie wholly more than 640 units past any
                // edge of the camera view.
                alive = false;
            }
        }

        //==============================
        private void simulatedBaseUpdate(float elapsedTimeMilliseconds)
        {
            // Tiles are handled before entities in each step, so the entity tests use the position
            // after the tile response.
            moveAndRespondToTiles(elapsedTimeMilliseconds);

            // A hit that kills the bullet ends the loop, and later entities in the list are not
            // tested.
            foreach (Entity ent in MIRIZOEntityEngine.ActiveEntities)
            {
                if (!Alive)
                {
                    break;
                }

                if (!isRelevant(ent))
                {
                    continue;
                }

                simulatedAdjVector = simulatedCheckForCollisions(ent);
                
                // Zero means no hit. An overlap always gives a non-zero vector, because the strict
                // overlap tests make both axis distances non-zero.
                if (simulatedAdjVector != Vector2.Zero)
                {
                    onCollision(ent, simulatedAdjVector);
                }
            }
        }
        //==============================
        private Vector2 simulatedCheckForCollisions(Entity other)
        {
            Vector2 diff = Center - other.Center;
            // Broad phase: for Ball32 (radius 45) against an entity of radius 20, centres more
            // than 65 units apart return zero without a box test.
            if (diff.Length() > ENTITY_HITBOX_RADIUS + other.Radius)
            {
                return Vector2.Zero;
            }

            // A sloped floor gets onSlopeCollision on box overlap, but zero is always returned, so
            // onCollision never sees it.
            if (other is SlopedFloor)
            {
                if (simulatedMinX < other.MaxX && simulatedMaxX > other.MinX && simulatedMinY < other.MaxY && simulatedMaxY > other.MinY)
                {
                    onSlopeCollision((SlopedFloor)other);
                }
                return Vector2.Zero;
            }
            else
            {
                //V2.0.4 - Assigns to the preserved vector now
                simulatedHelperVector = Vector2.Zero;
            }

            // Axis-aligned overlap of the simulated entity box with the other's bounds; edges that
            // only touch do not count.
            if (simulatedMinX < other.MaxX && simulatedMaxX > other.MinX && simulatedMinY < other.MaxY && simulatedMaxY > other.MinY)
            {
                float bestOverlap = 0;
                float distance = 0;

                // Signed x penetration: negative when the bullet's centre is left of the other's
                // centre, positive when it is right.
                if (Center.X < other.Center.X)
                {
                    distance = other.MinX - simulatedMaxX;
                }
                else
                {
                    distance = other.MaxX - simulatedMinX;
                }
                bestOverlap = distance;

                simulatedHelperVector.X = 1;
                simulatedHelperVector.Y = 0;

                if (Center.Y < other.Center.Y)
                {
                    distance = other.MinY - simulatedMaxY;
                }
                else
                {
                    distance = other.MaxY - simulatedMinY;
                }
                // Y wins unless its overlap is larger than x's by 4 or more. Example: Ball32 at
                // (100,100) has bounds 84 to 116; against a box spanning x 110 to 150 and y 70 to
                // 130 with centre (130,100), x gives 110 − 116 = −6 and y gives 130 − 84 = 46.
                // Since 46 is not below 10, the result is (−6, 0).
                if (Math.Abs(distance) < Math.Abs(bestOverlap) + 4)
                {
                    bestOverlap = distance;
                    //V2.0.4 - Assigns to the preserved vector now, from earlier
                    simulatedHelperVector.X = 0;
                    simulatedHelperVector.Y = 1;
                }

                // Scales the chosen unit axis by the signed overlap, so the vector points along
                // one axis only.
                simulatedHelperVector *= bestOverlap;
                return simulatedHelperVector;
            }
            // Only reached without overlap, and the vector was reset to zero above.
            return simulatedHelperVector;
        }

        //==============================
        public override void Draw(SpriteBatch spriteBatch)
        {
            // Draws the current frame from the enemy texture at four times size, rotated to face
            // Velocity about textureOrigin; Ball256's 66-pixel frame covers about 264 units.
            spriteBatch.Draw(MIRIZOResource.TextureEnemy, Center, new Rectangle(textureBounds.X + animOffset * textureBounds.Width, textureBounds.Y, textureBounds.Width, textureBounds.Height), Color.White, MIRIZOUtility.Vector2ToRadians(Velocity), textureOrigin, 4f, SpriteEffects.None, 0f);
        }

        private void playDeathSFX()
        {
            // Ball256 plays no break sound here; its death in die spawns explosions instead.
            if (preservedBulletStyle == BulletStyle.Ball256)
            {
            }
            else if (preservedBulletStyle == BulletStyle.Ball128 ||
                preservedBulletStyle == BulletStyle.Ball96 ||
                preservedBulletStyle == BulletStyle.Blast128 ||
                preservedBulletStyle == BulletStyle.Blast96)
            {
                MIRIZOAudioEngine.PlaySound("Bullet Break Big", new Vector2?(Center), 1f, -99f, false);
            }
            else
            {
                // 32 and 64 sizes, and any unlisted style, use the smaller break sound.
                MIRIZOAudioEngine.PlaySound("Bullet Break", new Vector2?(Center), 1f, -99f, false);
            }
        }

        protected override void die(bool hitInvincibleEnemy)
        {
            playDeathSFX();
            
            // Any other reflect type uses row 0 and a yellow tint; only the 128-size double flash
            // below uses color.
            int particleAddRow = 0;
            Color color = new Color(255, 244, 126);
            if (reflectType == ReflectType.Reflectable)
            {
                particleAddRow = 1;
                color = new Color(255, 126, 233);
            }
            else if (reflectType == ReflectType.Unreflectable)
            {
                particleAddRow = 2;
                color = new Color(54, 255, 224);
            }

            switch (preservedBulletStyle)
            {
                //Bullet 32
                case BulletStyle.Ball32:
                case BulletStyle.Blast32:
                    // Next(-8, 8) gives offsets from −8 to 7, since the upper bound is exclusive.
                    MIRIZOParticleEngine.GetInstance().MakeParticle(Center + new Vector2(Game1.RandomNumber.Next(-8, 8), Game1.RandomNumber.Next(-8, 8)), Vector2.Zero, 0, new Rectangle(240, 286 + particleAddRow * 24, 24, 24), null, Color.White, 255, 0, MIRIZOUtility.Vector2ToRadians(Velocity), 0, 4f, 1f, 20, 5);
                break;

                //Bullet 64
                case BulletStyle.Ball64:
                case BulletStyle.Blast64:
                    MIRIZOParticleEngine.GetInstance().MakeParticle(Center + new Vector2(Game1.RandomNumber.Next(-8, 8), Game1.RandomNumber.Next(-8, 8)), Vector2.Zero, 0, new Rectangle(240, 286 + particleAddRow * 24, 24, 24), null, Color.White, 255, 0, MIRIZOUtility.Vector2ToRadians(Velocity), 0, 4f, 1f, 20, 5);

                    // Two shards fly outward on random directions; their sprite column moves by
                    // 135 for each reflect row.
                    for (int i = 0; i < 2; i += 1)
                    {
                        Vector2 randVector = MIRIZOUtility.GetRandomVector2();
                        MIRIZOParticleEngine.GetInstance().MakeParticle(Center + randVector * 16, randVector * 12, 0, new Rectangle(14 + particleAddRow * 135, 400, 14, 14), null, Color.White, 255, 0, 0, 0, 4f, 0.85f, 10, 0, true, 18);
                    }
                break;

                //Bullet 96
                case BulletStyle.Ball96:
                // The 96 labels have no statements, so they run the 128 body below; the double
                // flash inside it is limited to the 128 styles.
                case BulletStyle.Blast96:
            
                //Bullet 128
                case BulletStyle.Ball128:
                case BulletStyle.Blast128:
                    MIRIZOParticleEngine.GetInstance().MakeParticle(Center + new Vector2(Game1.RandomNumber.Next(-12, 12), Game1.RandomNumber.Next(-12, 12)), Vector2.Zero, 0, new Rectangle(0, 284 + particleAddRow * 40, 40, 40), null, Color.White, 255, 0, MIRIZOUtility.Vector2ToRadians(Velocity), 0, 4f, 1f, 24, 5);
                
                    //Double flash
                    if (preservedBulletStyle == BulletStyle.Ball128 || preservedBulletStyle == BulletStyle.Blast128)
                    {
                        for (int i = 0; i < 2; i += 1)
                        {
                            Vector2 randVector = MIRIZOUtility.GetRandomVector2();
                            MIRIZOParticleEngine.GetInstance().MakeParticle(Center + randVector * 24, randVector * 2, 0, new Rectangle(0, 156, 18, 18), null, color, 255, 0, MIRIZOUtility.Vector2ToRadians(randVector), 0, 4f, 1f, 30, 7, true, 18);
                            MIRIZOParticleEngine.GetInstance().MakeParticle(Center + randVector * 24, randVector * 2, 0, new Rectangle(156, 174, 18, 18), null, Color.White, 255, 0, MIRIZOUtility.Vector2ToRadians(randVector), 0, 4f, 1f, 30, 5, true, 18);
                        }
                    }

                break;

                //Bullet 256
                default:
                    //Explosion
                    int dmg = 128;
                    // Base damage 128 is scaled by the current character's modifier and truncated
                    // to int; other characters keep 128.
                    if (Game1.Player is Player_ClawedGirl) { dmg = (int)(dmg * Player_ClawedGirl.REFLECT_DAMAGE_MODIFIER); }
                    else if (Game1.Player is Player_Plucky) { dmg = (int)(dmg * Player_Plucky.REFLECT_DAMAGE_MODIFIER); }
                    // Main blast: 320 by 320 with this bullet's weapon code and particles.
                    PlayerBullet_Explosion pbex = MIRIZOEntityEngine.MakeGenericEntity<PlayerBullet_Explosion>(Center, Vector2.Zero);
                    pbex.SetParameters(320, 320, dmg, weaponCode);
                    pbex.SetOwner(Owner);
                    pbex.MakeParticles();
                    // Wider 450 by 450 blast at half damage (integer division, so 128 gives 64)
                    // with weapon code −1 and no MakeParticles call.
                    pbex = MIRIZOEntityEngine.MakeGenericEntity<PlayerBullet_Explosion>(Center, Vector2.Zero);
                    pbex.SetParameters(450, 450, dmg /2, -1);
                    pbex.SetOwner(Owner);
                break;
            }

            // base.die runs after all effects and explosions are made.
            base.die(hitInvincibleEnemy);
        }
    }


    //==================================================================
    //==================================================================
    //==================================================================
    //==================================================================
    //==================================================================
    //==================================================================
    //==================================================================
    //==================================================================
    public class PlayerBullet_ReflectedBullet_Large : PlayerBullet_ReflectedBullet
    {
        /// <summary>
        /// Milliseconds since alreadyHitList was last cleared.
        /// </summary>
        private float hitTimer = 0;
        /// <summary>
        /// Targets damaged in the current window; further contact with them is ignored until the
        /// list is cleared. Enemy hitboxes are recorded by their owner.
        /// </summary>
        private List<Entity> alreadyHitList = new List<Entity>();
        
        //==============================
        public override void Initialize()
        {
            // Clears leftover targets so a reused bullet can hit them again.
            hitTimer = 0;
            alreadyHitList.Clear();
            base.Initialize();
        }
        
        public override void Update(float elapsedTimeMilliseconds)
        {
            // Damage is set to 22 every frame, replacing whatever SetProperties chose.
            damage = 22;

            hitTimer += elapsedTimeMilliseconds;
            // Clearing the list every 300 ms lets a target still in contact be damaged again in
            // each new window, rather than once per step.
            if (hitTimer >= 300)
            {
                hitTimer = 0;
                alreadyHitList.Clear();
            }

            // base.Update runs after the reset, so this frame's steps use the new damage and list.
            base.Update(elapsedTimeMilliseconds);
        }

        protected override void die(bool hitInvincibleEnemy)
        {
            base.die(hitInvincibleEnemy);
        }

        //==============================
        protected override void onCollision(Entity other, Vector2 adjVector)
        {
            // Bullet-blocking volumes end the bullet, and only a living one, so die is not run
            // twice.
            if (other is BlockingVolume && ((BlockingVolume)other).BlocksBullets && Alive)
            {
                die(false);
                return;
            }
            // Enemies do not stop this bullet: it damages them and keeps going, unless
            // BlocksBigShots is set, in which case it dies and passes on the enemy's Invincible
            // flag.
            if (other is Enemy)
            {
                if (alreadyHitList.Contains(other)) { return; }

                if (((Enemy)other).BlocksBigShots) //Harmless enemies do not count as untargetable.
                {
                    die(((Enemy)other).Invincible);
                    return;
                }
                alreadyHitList.Add(other as Entity);
                ((Enemy)other).TakeDamage(Damage, this.weaponCode, velocity, null);
            }
            if (other is EnemyHitbox)
            {
                // Hitboxes with no owner are ignored. Recording the owner means several hitboxes
                // of one owner are damaged only once per window.
                if (((EnemyHitbox)other).Owner == null) { return; }
                if (alreadyHitList.Contains(((EnemyHitbox)other).Owner)) { return; }
                
                if (((EnemyHitbox)other).Owner.BlocksBigShots)
                {
                    die(((EnemyHitbox)other).Owner.Invincible);
                    return;
                }
                alreadyHitList.Add(((EnemyHitbox)other).Owner as Entity);
                ((EnemyHitbox)other).TakeDamage(Damage, this.weaponCode, velocity, null);
            }
            // World entities follow the same once-per-window rule; one that blocks big shots ends
            // the bullet with die(true).
            if (other is WorldEntity)
            {
                if (alreadyHitList.Contains(other)) { return; }
                
                if (((WorldEntity)other).BlocksBigShots)
                {
                    die(true);
                    return;
                }
                alreadyHitList.Add(other);
                ((WorldEntity)other).WasHit(Damage, this.weaponCode, velocity);
            }
        }
    }
}
