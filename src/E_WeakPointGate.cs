/*
 * Runs a vertical gate that closes once the camera brings it near the right of the view. It can
 * only be broken through the weak point riding on it, after which it retracts and removes itself.
 * Initialize creates two helper entities, a weak point and a blocking volume, parked far off at
 * (−9999, −9999); SetParameters must come after it to size the gate and set the weak point's
 * height. Each Update parks the weak point again, then gateState decides where the helpers go.
 * Ready holds the volume at the gate; Closed eases GateOpenAmount toward 1 and brings the weak
 * point to a segment tip; Dying eases GateOpenAmount back to 0 before die, which kills both
 * helpers.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
 
namespace Bleed_II
{
public class E_WeakPointGate : Enemy
    {

       // {---ENUM---

        enum GateState
        {
            Ready,
            Closed,
            Dying,
        }
     
        // ---FIELDS---{
            GateState gateState;



            /// <summary>
            /// Kept at the gate's center while Ready or Closed, and parked far off otherwise; it
            /// blocks bullets only while Closed.
            /// </summary>
            BlockingVolume blockingVolume;
            /// <summary>
            /// Placed in the world only during Closed; its death moves the gate to Dying.
            /// </summary>
            WE_WeakPoint weakPoint;
            /// <summary>
            /// Pixels from Center.Y to the point where the two segments meet, set and clamped by
            /// SetParameters.
            /// </summary>
            private float weakPointOffsetY;
    
        // ---CONSTRUCTOR---{
            public E_WeakPointGate() : base()
            {
                Width = 48;
                Height = 640;

                // The health value never decides anything, since the gate is invincible; it ends
                // only through the die calls in Update.
                maxHealth = 9999;
                damage = MIRIZODifficultyEngine.GetValue(DifficultyValue.EnvironmentalDamage); 

                invincible = true;
        
                this.collidesWithEntities = false;
                this.collidesWithTiles = false;
                this.ignoreAllCollisions = true;

                this.pointWorth = Enemy.PointWorth_EnemyMajor;
            }
        // ---PROPERTIES---{
            // --Colour
                public ReflectType GateColour = ReflectType.Yellow;
                /// <summary>
                /// 1 for Yellow and 0 otherwise, used as a column index: 28 source pixels per step
                /// for the segments and 48 for the weak point.
                /// </summary>
                private int ColourTextureOffset
                {
                    get
                    {
                        switch (GateColour)
                        {
                            default:
                                return 0;

                            case ReflectType.Yellow:
                                return 1;

                        
                        }
                    }
                }
    
        // ---Framework---{
            public override void Initialize()
            {
                // GateColour is forced back to Yellow here, so any other colour must be set after
                // Initialize.
                GateColour = ReflectType.Yellow;
                gateOpenAmount = 0f;
                gateState = GateState.Ready;
                ignoreAllCollisions = true;

                // Both helpers start far outside play until Update positions them.
                weakPoint = MIRIZOEntityEngine.MakeGenericEntity<WE_WeakPoint>(new Vector2(-9999f));
                blockingVolume = MIRIZOEntityEngine.MakeGenericEntity<BlockingVolume>(new Vector2(-9999f));
                blockingVolume.BlocksBullets = true;

                base.Initialize();
            }

         
        // ---DRAWING---{             
            // --Top Segment
                // -Locations
                    private float GateSegT_MinY { get { return MinY; } }
                    private float GateSegT_MaxY { get { return this.WeakPointFinalPositionY; } }
                    /// <summary>
                    /// Top segment tip: at GateOpenAmount 0 it sits at MinY, and at 1 it reaches
                    /// the meeting point. With MinY 100 and the meeting point at 420, amount 0.5
                    /// gives 260.
                    /// </summary>
                    private float GateSegT_Y { get { return MathHelper.Lerp(GateSegT_MinY, GateSegT_MaxY, GateOpenAmount); } }
            // --Bottom Segment
                // -Locations
                    private float GateSegB_MinY { get { return this.WeakPointFinalPositionY; } }
                    private float GateSegB_MaxY { get { return MaxY; } }
                    /// <summary>
                    /// Bottom segment tip, mirrored: it moves from MaxY up to the meeting point as
                    /// the amount goes from 0 to 1.
                    /// </summary>
                    private float GateSegB_Y { get { return MathHelper.Lerp(GateSegB_MaxY, GateSegB_MinY, GateOpenAmount); } }
            // --Weak Point
                private float WeakPoint_Y { get {
                    // A weak point below the center rides the bottom tip, and one at or above it
                    // rides the top tip, so it reaches its final height together with that tip.
                    if (this.weakPointOffsetY > 0f) return GateSegB_Y;
                    return GateSegT_Y;
                }}
                /// <summary>
                /// One full turn, from −360° to 0, while the gate closes; at amount 0.5 it is at
                /// −180°.
                /// </summary>
                private float WeakPoint_RotationRad { get { return MathHelper.Lerp(MathHelper.ToRadians(-360), 0, GateOpenAmount); } }
        // ---SUBPROPS---{
            // --Gate Open Amount
                private float gateOpenAmount;
                private float GateOpenAmount
                {
                    get { return this.gateOpenAmount; }
                    set 
                    { 
                        this.gateOpenAmount = value;
                        // The clamp lets Dying subtract freely; the amount stops at exactly 0,
                        // which is what its die check looks for.
                        this.gateOpenAmount = MathHelper.Clamp(this.gateOpenAmount, 0f, 1f);
                    }
                }



                /// <summary>
                /// Meeting point of the two segments in world space.
                /// </summary>
                private float WeakPointFinalPositionY { get { return Center.Y + this.weakPointOffsetY; } }
        // ---METHODS---{
            // --Inits
                public void SetParameters(int heightInTiles, int weakPointYOffsetInTiles)
                {
                    // 32 pixels beyond the tile count: 10 tiles give 10·T + 32.
                    Height = heightInTiles * Game1.TileSize + 32;
                    // Keeps the meeting point at least one tile inside each end. With Height 10·T
                    // + 32, Height/2 is 5·T + 16, so the offset is limited to ±(4·T + 16).
                    this.weakPointOffsetY = MathHelper.Clamp((float)(weakPointYOffsetInTiles * Game1.TileSize), (float)(-(Height / 2) + Game1.TileSize), (float)((Height / 2) - Game1.TileSize));

                    // Blocking volume
                        blockingVolume.Width = 48;
                        // Reaches into blockingVolume created by Initialize, so SetParameters must
                        // follow it; the volume is 32 pixels taller than the gate.
                        blockingVolume.Height = Height + 32;

                        blockingVolume.Teleport(new Vector2(-9999f));

                    // Resets the state as well, so calling SetParameters returns the gate to
                    // Ready.
                    gateOpenAmount = 0f;
                    gateState = GateState.Ready;
                    ignoreAllCollisions = true;
                }
                /// <summary>
                /// Fixed at true, so Ready always takes the first branch below.
                /// </summary>
                private bool OPEN_GATES_BLOCK_PLAYERS { get { return true; 
                }}
         
        // ---UPDATING---{
            public override void Update(float elapsedTimeMilliseconds)
            {
                // Reset every update; only the Closed branch, once the gate is far enough left,
                // turns collisions on, and only for that update.
                this.ignoreAllCollisions = true;

                // Parked first on every update; only Closed moves it back, so the weak point is
                // out of play in every other state.
                if (weakPoint != null && weakPoint.Alive) weakPoint.Teleport(new Vector2(-9999f));
                switch (gateState)
                {
                    // Ready -> Closed
                    case GateState.Ready:
                        GateOpenAmount = 0f;
                        blockingVolume.BlocksBullets = false;
                        if (OPEN_GATES_BLOCK_PLAYERS)
                            blockingVolume.Teleport(Center);
                        else blockingVolume.Teleport(new Vector2(-9999f));

                        // 20% of the way from the right edge toward the middle: for a view from 0
                        // to 1280 that is 1152, so the gate closes once its X drops below 1152.
                        if (this.Center.X < MathHelper.Lerp(GameState_Playing.Camera.ViewArea.Right, GameState_Playing.Camera.ViewArea.Center.X, 0.2f))
                        {
                            MIRIZOAudioEngine.PlaySound("Gate appear", Center);
                            gateState = GateState.Closed;
                        }
                    break;
                        
                    // Closed -> Open/Die
                    case GateState.Closed: {   
                        // Closes 15% of the remaining gap per update at TimeSpeed 1 (0, 0.15,
                        // 0.2775 and so on), nearing 1 without reaching it exactly.
                        GateOpenAmount = MathHelper.Lerp(GateOpenAmount, 1f, 0.15f * MIRIZOTimeEngine.TimeSpeed);
                        blockingVolume.BlocksBullets = true;
                        blockingVolume.Teleport(this.Center);

                        // 35% of the way from the left edge toward the middle, 224 for the same
                        // view. Past that line, the volume is parked and the gate's own collisions
                        // are on.
                        if (this.Center.X < MathHelper.Lerp(GameState_Playing.Camera.ViewArea.Left, GameState_Playing.Camera.ViewArea.Center.X, 0.35f))
                        {
                            blockingVolume.Teleport(new Vector2(-9999f));
                            this.ignoreAllCollisions = false;
                        }

                        // A missing or dead weak point triggers the explosion, death bullets and
                        // the switch to Dying, all in this one update.
                        if (this.weakPoint != null && this.weakPoint.Alive)
                            this.weakPoint.Teleport(new Vector2(this.Center.X, WeakPoint_Y));
                        else
                        {
                            MIRIZOParticleEngine.GetInstance().Make_Explosion(new Vector2(this.Center.X, this.WeakPoint_Y), 7, 6f, false);
                            this.fireDeathBullets(DeathBulletStyle.Burst, this.GateColour);

                            this.gateState = GateState.Dying;
                        }
                    }
                    break;
                    
                    // Dying -> Dead
                    case GateState.Dying:
                        // 0.125 per update at TimeSpeed 1, so a nearly closed gate retracts in
                        // about eight updates.
                        GateOpenAmount -= 0.125f * MIRIZOTimeEngine.TimeSpeed;
                        blockingVolume.BlocksBullets = false;
                        blockingVolume.Teleport(new Vector2(-9999f));
                        
                        if (GateOpenAmount <= 0f)
                            this.die(true);
                    break;
                    
                }
                
                base.Update(elapsedTimeMilliseconds);
                // Leaving 256 pixels past the camera's left edge removes the gate in any state,
                // without counting as a player kill.
                if (this.Center.X < Game1.Camera.ViewArea.Left - 256)
                    this.die(false);
            }
            protected override void die(bool killedByPlayer = true)
            {
                // Both fields are cleared after the first call, so a repeat call skips the
                // helpers, and Draw stops drawing the weak point.
                if (this.weakPoint != null)
                {
                    this.weakPoint.KillMe();
                    this.weakPoint = null;
                }

                if (blockingVolume != null)
                {
                    this.blockingVolume.KillMe();
                    this.blockingVolume = null;
                }

                base.die(killedByPlayer);
            }
        // ---DRAWING---{
                private float GateSegB_BottomY { get { return GateSegB_Y + 336f; } }
                private Rectangle GateSegB_SourceRectangle
                {
                    get
                    {
                        // Source height in texture rows is a quarter of the on-screen length
                        // because Draw scales by 4, capped at 86 rows. A tip 200 above MaxY gives
                        // 50 rows (200 px); one 500 above gives 86 rows, and the fill strip covers
                        // the rest.
                        float segHeight = MathHelper.Clamp((((float)MaxY - GateSegB_Y) / 4), 0, 86);
                        return new Rectangle(242 * 4 + ColourTextureOffset * 28, (int)(91 * 4) + 1, 28, (int)segHeight);
                    }
                }
                /// <summary>
                /// 336 pixels above the top tip; the stretched fill covers from MinY down to here.
                /// </summary>
                private float GateSegT_TopY { get { return GateSegT_Y - 336f; } }
                private Rectangle GateSegT_SourceRectangle
                {
                    get
                    {
                        // Same sizing as the bottom segment, measured from MinY down to the top
                        // tip.
                        float segHeight = MathHelper.Clamp(((GateSegT_Y - (float)MinY) / 4), 0, 86);
                        return new Rectangle(242 * 4 + ColourTextureOffset * 28, (int)(91 * 4) + 1, 28, (int)segHeight);
                    }
                }
            /// <summary>
            /// Each segment is a one-row strip of the art, stretched vertically so its Y scale
            /// equals the gap in pixels, plus a cropped art piece at the tip. The strip is drawn
            /// only when the gap is longer than 336 pixels.
            /// </summary>
            public override void Draw(SpriteBatch spriteBatch)
            {
                // --Top segment
                    // Fill in top
                        if (GateSegT_TopY > MinY)
                        spriteBatch.Draw(
                            MIRIZOResource.TextureEnemy,
                            new Vector2(Center.X,    this.MinY),
                            new Rectangle(242 * 4 + ColourTextureOffset * 28, (int)(113.75 * 4), 28, 1),
                            Color.White,
                            0f,
                            new Vector2(14, 0),
                            new Vector2(4f, MathHelper.Clamp(GateSegT_TopY - MinY, 0, this.Height)),
                            SpriteEffects.None,
                            0.0f
                        );

                        // With the origin at the source's bottom edge, the piece sits above
                        // GateSegT_Y; the vertical flip turns the bottom segment's art upside down
                        // for the top.
                        spriteBatch.Draw(
                            MIRIZOResource.TextureEnemy, 
                            new Vector2(Center.X,    GateSegT_Y), 
                            this.GateSegT_SourceRectangle,
                            Color.White,
                            0f,
                            new Vector2(14, this.GateSegT_SourceRectangle.Height),
                            4f,
                            SpriteEffects.FlipVertically,
                            0.0f
                        );
                // --Bottom segment
                    if (this.GateSegB_BottomY < MaxY)
                        spriteBatch.Draw(
                            MIRIZOResource.TextureEnemy,
                            new Vector2(Center.X, this.GateSegB_BottomY),
                            new Rectangle(242 * 4 + ColourTextureOffset * 28, (int)(113.75 * 4), 28, 1),
                            Color.White,
                            0f,
                            new Vector2(14, 0),
                            new Vector2(4f, MathHelper.Clamp(MaxY - this.GateSegB_BottomY, 0, this.Height)),
                            SpriteEffects.None,
                            0.0f
                        );

                            // Unflipped, with the origin at the top edge, so the piece hangs down
                            // from GateSegB_Y.
                            spriteBatch.Draw(
                                MIRIZOResource.TextureEnemy, 
                                new Vector2(Center.X, GateSegB_Y), 
                                this.GateSegB_SourceRectangle,
                                Color.White,
                                0f,
                                new Vector2(14, 0),
                                4f,
                                SpriteEffects.None,
                                0.0f
                            );
                // --Weak point
                    if (gateState == GateState.Closed && weakPoint != null)
                        spriteBatch.Draw(
                            MIRIZOResource.TextureEnemy, 
                            new Vector2(Center.X, WeakPoint_Y) + weakPoint.ShakeVector, 
                            new Rectangle(171 * 4 + ColourTextureOffset * 12 * 4, (int)(138.5 * 4), 12 * 4, 12 * 4),
                            Color.White,
                            WeakPoint_RotationRad,
                            new Vector2(12 * 2, 12 * 2),
                            4f,
                            SpriteEffects.None,
                            0.0f
                        );
                // The weak point is drawn only while Closed, offset by its shake and turned by the
                // closing rotation.
                base.Draw(spriteBatch);
            }


        /// <summary>
        /// Hit target that the gate moves onto its segment tips; it tracks its own health, plus a
        /// decaying shake the gate adds to its drawn position.
        /// </summary>
        private class WE_WeakPoint : WorldEntity
        {
            private float shakeIntensity;
            private int health = 16;
            private Vector2 shakeVector = Vector2.Zero;
            private Vector2 desiredShakeVector = Vector2.Zero;
            private bool degradeShaking = true;
    
            public WE_WeakPoint()
                : base()
            {
                // Hit area is a 160-pixel square, independent of the 48-pixel sprite the gate
                // draws for it.
                Width = (int)(40 * 2 * 2);
                Height = (int)(40 * 2 * 2);
                this.alwaysUpdate = true;
                this.blocksPlayer = false;
            }
            public override void Initialize()
            {
                this.health = 16;
                this.ShakeIntensity = 0f;
                base.Initialize();
            }
            // From User
            protected override void wasHit(int damageAmount, int weaponCode, Vector2 bulletDirection)
            {
                // Hits reported with weapon code 88888 deal at least 10, so two of them break a
                // full-health weak point of 16.
                if (weaponCode == 88888 && damageAmount < 10)
                    damageAmount = 10;


                health -= damageAmount;
                if (health <= 0)
                {
                    MIRIZOAudioEngine.PlayCommonSound_ExplosionSmall(this.Center);
                    // Clearing alive is all the gate checks; its next Closed update sees the dead
                    // weak point and starts Dying.
                    alive = false;
                }

                // Written to the field rather than through ShakeIntensity, so decay still runs:
                // 48, 43.2, 38.9 at TimeSpeed 1.
                shakeIntensity = 48f;

                base.wasHit(damageAmount, weaponCode, bulletDirection);
            }
            public override void Update(float elapsedTimeMilliseconds)
            {
                base.Update(elapsedTimeMilliseconds);

                // Runs after base.Update each update, so the shake offset is refreshed once per
                // update.
                updateShake();

            }
            /// <summary>
            /// Used by the gate's die to remove this helper along with the gate.
            /// </summary>
            public void KillMe() { alive = false; }

            protected float ShakeIntensity
            {
                get { return shakeIntensity; }
                // Writing through the property pauses decay for the next updateShake, which then
                // re-enables it.
                set
                {
                    shakeIntensity = value;
                    degradeShaking = false;
                }
            }
            public Vector2 ShakeVector { get { return shakeVector; } }

            private void updateShake()
            {
                // Subtracting 0.5 centres the random target on zero before it is scaled by the
                // current intensity.
                desiredShakeVector.X = Game1.RandomNumber.NextFloat() - 0.5f;
                desiredShakeVector.Y = Game1.RandomNumber.NextFloat() - 0.5f;
                desiredShakeVector *= shakeIntensity;

                // Moves 80% of the way toward the new target per update at TimeSpeed 1, giving a
                // jitter that settles as the intensity falls.
                shakeVector = Vector2.Lerp(shakeVector, desiredShakeVector, 0.8f * MIRIZOTimeEngine.TimeSpeed);

                if (degradeShaking)
                {
                    shakeIntensity = MathHelper.Lerp(shakeIntensity, 0f, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                }
                degradeShaking = true;
            }

        }


}
}
