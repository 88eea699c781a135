/*
 * Drives a boss-room spiked wall that sits on one side of the arena, attached to a
 * B_WarshipCore_PI parent that sets it up and triggers it through Attack. An attack first shakes
 * the wall as it pulls outward for attackWarning milliseconds, then drives it inward until it
 * stops at the inner limit. Shooting the wall while it is idle or pulling back knocks it outward.
 * A perfect, accurate reflect sends it back at speed and damages the parent once it reaches its
 * outer limit. Its stacked EnemyHitbox list is re-placed along the inner edge every Update.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using Steamworks;

namespace Bleed_II
{
    public class B_WarshipCore_SpikedWall : Boss
    {
        Texture2D spriteSheet;

        B_WarshipCore_PI parent;

        /// <summary>
        /// Stacked square hitboxes along the inner edge; these, not the wall's own reflect type,
        /// carry the colour shown in ManualDraw.
        /// </summary>
        List<EnemyHitbox> hitboxList = new List<EnemyHitbox>();

        float pullBackTargetX;

        /// <summary>
        /// Zero means idle, a positive value is the remaining pull-back time in milliseconds, and
        /// -1 means charging inward.
        /// </summary>
        float attackTimer = 0;

        Vector2 visualOffset = Vector2.Zero;

        bool wasReflected;

        /// <summary>
        /// Limits knock-back from hits to once per frame; it is cleared in Update before
        /// base.Update.
        /// </summary>
        bool movedBackThisFrame;

        public B_WarshipCore_SpikedWall() : base()
        {
            // Placeholder size; SetBossRoomDimensions replaces both values.
            Width = 224;
            Height = 224;

            weight = 0;
            maxHealth = 9999;

            damage = MIRIZODifficultyEngine.GetValue(B_WarshipCore_PI._spikedWallDamage);
            knockback = 15;

            invincible = true;

            alwaysUpdate = true;

            collidesWithEntities = false;
            collidesWithTiles = false;
        }
        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/5_warshipCore");
            base.loadContent();
        }
        private void SetHitboxReflectType(ReflectType hitboxReflectType)
        {
            foreach (EnemyHitbox hb in hitboxList)
            {
                hb.ReflectType = hitboxReflectType;
            }
        }
        public void SetParent(B_WarshipCore_PI parent)
        {
            this.parent = parent;
        }
        public override void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
        {
            base.SetBossRoomDimensions(minX, maxX, minY, maxY);

            // The wall covers 70% of the room span plus two tiles, e.g. a span-plus-tiles of 1000
            // gives Width 700. The side is judged from the current center before this move, so the
            // wall must already be on its side of the room.
            Width = (int)((BossRoom_MaxX - BossRoom_MinX + Game1.TileSize * 2) * 0.7f);
            Height = (BossRoom_MaxY - BossRoom_MinY + Game1.TileSize * 2);

            if (IsOnRightSide)
            {
                // Both branches park the wall at its outer, retreated limit.
                center.X = MaxPosition_X;
            }
            else
            {
                center.X = MinPosition_X;
            }

            center.Y = BossRoom_CenterY;

            hitboxList.Clear();
            int hbHeight = 128;
            // One 128-px hitbox per whole 128 px of height, e.g. Height 900 gives 7 boxes covering
            // 896 px.
            for (int i = 0; i < (int)(Height/(float)hbHeight); i++)
            {
                hitboxList.Add(MIRIZOEntityEngine.Make_EnemyHitbox(hbHeight, hbHeight, this, false));
            }
        }
        public bool IsOnRightSide
        {
            get
            {
                if (Center.X > BossRoom_CenterX)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// On the right side this is the outer limit (half the wall past the room edge less a
        /// tile); on the left it is the inner limit at the room edge.
        /// </summary>
        int MaxPosition_X
        {
            get
            {
                if (IsOnRightSide)
                {
                    return BossRoom_MaxX + Width / 2 - Game1.TileSize;
                }
                return BossRoom_MinX;
            }
        }
        /// <summary>
        /// Mirror of MaxPosition_X: the inner limit on the right side, the outer limit on the left.
        /// </summary>
        int MinPosition_X
        {
            get
            {
                if (IsOnRightSide)
                {
                    return BossRoom_MaxX;
                }
                return BossRoom_MinX - Width / 2 + Game1.TileSize;
            }
        }
        public override void Initialize()
        {
            attackTimer = 0;

            extraUpdates = 0;

            ReflectType = ReflectType.Unreflectable;

            SetHitboxReflectType(ReflectType.Unreflectable);

            wasReflected = false;

            damage = MIRIZODifficultyEngine.GetValue(B_WarshipCore_PI._spikedWallDamage);

            pullBackTargetX = 0;

            movedBackThisFrame = false;

            base.Initialize();
        }
        public override void Update(float elapsedTimeMilliseconds)
        {
            if (parent == null)
            {
                alive = false;
                return;
            }

            velocity.Y = 0;

            if (attackTimer != 0)
            {
                if(attackTimer > 0)
                {
                    visualOffset = MIRIZOUtility.GetRandomVector2() * 8f;
                    // Pull-back phase: each frame the center eases 7.5% (scaled by time speed)
                    // toward a point 320 px outward, with a random jitter of up to 8 px for the
                    // shake.
                    center.X = MathHelper.Lerp(Center.X, pullBackTargetX, 0.075f*MIRIZOTimeEngine.TimeSpeed);
                    attackTimer -= elapsedTimeMilliseconds;

                    if (attackTimer <= 0)
                    {
                        Game1.Camera.Shake(40, 0.975f);
                        MIRIZOAudioEngine.PlaySound("Warship Core Spike Wall Attack", null, 1f, -99f, true);
                        // Switches straight to the charge phase on the next Update.
                        attackTimer = -1;
                    }
                }
                else
                {
                    extraUpdates = 1;

                    visualOffset = Vector2.Zero;

                    // The charge target is the inner limit: MaxPosition_X for a left wall,
                    // MinPosition_X for a right wall.
                    int targetX = MaxPosition_X;
                    if (IsOnRightSide)
                    {
                        targetX = MinPosition_X;
                    }


                    // Speed is the 7.5% ease step toward the target, capped at the difficulty's
                    // half-speed value in either direction, so the wall charges fast and slows as
                    // it arrives.
                    velocity.X = MathHelper.Clamp(MathHelper.Lerp(center.X, targetX, 0.075f * MIRIZOTimeEngine.TimeSpeed) - center.X, -MIRIZODifficultyEngine.GetValue(B_WarshipCore_PI._spikedWallHalfSpeed), MIRIZODifficultyEngine.GetValue(B_WarshipCore_PI._spikedWallHalfSpeed));

                    // Once the wall has nearly stopped it can no longer be reflected.
                    if (Math.Abs(velocity.X) < 3 * MIRIZOTimeEngine.TimeSpeed)
                    {
                        ReflectType = ReflectType.Unreflectable;
                        SetHitboxReflectType(ReflectType.Unreflectable);
                    }

                    // Below a quarter pixel per time-speed unit the wall snaps to the target and
                    // goes idle.
                    if (Math.Abs(velocity.X) < (0.25f*MIRIZOTimeEngine.TimeSpeed))
                    {
                        Velocity = Vector2.Zero;
                        center.X = targetX;
                        attackTimer = 0;
                    }
                }
            }

            movedBackThisFrame = false;

            base.Update(elapsedTimeMilliseconds);

            if (wasReflected)
            {
                // A reflected wall pays out only on reaching its outer limit, and wasReflected
                // keeps the payout to once per reflect, e.g. a parent with 10000 max health takes
                // 750.
                if((IsOnRightSide && center.X >= MaxPosition_X)||(!IsOnRightSide && center.X <= MinPosition_X))
                {
                    MIRIZOAudioEngine.PlayCommonSound_ExplosionLarge(Vector2.Lerp(Center, Game1.Camera.Center, 0.5f));
                    parent.TakeReflectedDamage((int)(parent.MaxHealth * 0.075f), true);

                    GameState_Playing.Camera.Shake(80, 0.95f);

                    wasReflected = false;
                }
            }
            else
            {
                extraUpdates = 0;
            }

            

            // Keeps the center within both limits whatever moved it this frame, including the
            // 320-px pull-back target.
            if (center.X > MaxPosition_X)
            {
                center.X = MaxPosition_X;
                Velocity = Vector2.Zero;
            }
            if(center.X < MinPosition_X)
            {
                center.X = MinPosition_X;
                Velocity = Vector2.Zero;
            }

            int i = 0;

            // Hitboxes sit on the inner edge: MaxX for a left wall, MinX for a right wall, stacked
            // down from MinY.
            float x = MaxX;
            if (IsOnRightSide)
            {
                x = MinX;
            }

            foreach (EnemyHitbox hb in hitboxList)
            {
                hb.Teleport(new Vector2(x, MinY + hb.Height / 2 + i * hb.Height));
                i++;
            }

            // Refilling health every frame keeps the wall from dying to damage.
            health = MaxHealth;
        }
        public void KillMe()
        {
            alive = false;
        }
        public float DrawX
        {
            get
            {
                if (IsOnRightSide)
                {
                    // Spike sprites are centred 128 px in from the inner edge.
                    return MinX + 128;
                }
                return MaxX - 128;
            }
        }
        SpriteEffects spriteEffects
        {
            get
            {
                if (IsOnRightSide)
                {
                    return SpriteEffects.FlipHorizontally;
                }
                return SpriteEffects.None;
            }
        }
        /// <summary>
        /// Left empty so that the wall appears only when ManualDraw is called.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
        }
        public void ManualDraw(SpriteBatch spriteBatch)
        {
            // Dark body fill between the 128-px margins, raised by 32 px and moved by the same
            // jitter and shake as the spikes.
            spriteBatch.Draw(Game1.Empty, new Rectangle((int)(MinX+128 + visualOffset.X+ShakeVector.X), (int)(MinY-32 + visualOffset.Y), Width-256, Height), new Color(8,8,8));
            // Tiles every 512 px, drawing Height/512 + 1 tiles, e.g. Height 1100 draws 3; each
            // tile is a 130-px cell scaled by 4 (520 px).
            for (int i = 0; i <= (Height/512); i++)
            {
                spriteBatch.Draw(spriteSheet, new Vector2((int)(DrawX + visualOffset.X+ShakeVector.X), MinY + 96 + 512*i + visualOffset.Y), new Rectangle(0, 316, 130, 130), Color.White, 0, new Vector2(65, 65), 4, spriteEffects, 0);
            }
            for (int i = 0; i <= (Height / 512); i++)
            {
                // Overlays a tinted cell picked from the first hitbox's reflect state, so the list
                // must not be empty here.
                spriteBatch.Draw(spriteSheet, new Vector2((int)(DrawX + visualOffset.X+ShakeVector.X), MinY + 96 + 512 * i + visualOffset.Y), new Rectangle(130+hitboxList[0].ReflectTextureOffset*130, 316, 130, 130), hitboxList[0].ReflectColour, 0, new Vector2(65, 65), 4, spriteEffects, 0);
            }

            base.Draw(spriteBatch);

            if (MIRIZOCheatEngine.DrawHitboxes)
            {
                foreach (EnemyHitbox hb in hitboxList)
                {
                    hb.Draw(spriteBatch);
                }
            }
        }
        public void Attack(int attackWarning, ReflectType wallColour)
        {
            // Calls made during a pull-back or charge are ignored.
            if (attackTimer != 0)
            {
                return;
            }

            Game1.Camera.Shake(24, 0.95f);

            SetHitboxReflectType(wallColour);

            // The warning particle sits a tile in from the inner edge, 7.5 tiles above the room
            // floor.
            float x = MaxX - Game1.TileSize;
            if (IsOnRightSide)
            {
                x = MinX + Game1.TileSize;
            }
            makeParticle_ReflectWarning(new Vector2(x, BossRoom_MaxY - Game1.TileSize * 7.5f), 3, wallColour);

            if (IsOnRightSide)
            {
                // The pull-back target is 320 px outward, though Update's clamp stops the wall at
                // its outer limit.
                pullBackTargetX = Center.X + 320;
            }
            else
            {
                pullBackTargetX = Center.X - 320;
            }
           
            attackTimer = attackWarning;
        }
        public override void WasReflected_Perfect(Vector2 reflectDirection, Player player)
        {
            // Any perfect reflect ends reflectability, even one rejected by the accuracy check
            // below.
            ReflectType = ReflectType.Unreflectable;
            SetHitboxReflectType(ReflectType.Unreflectable);

            if (!MIRIZODifficultyEngine.IsReflectAccurate(reflectDirection, Velocity))
            {
                return;
            }

            wasReflected = true;

            // Clearing attackTimer cancels the charge, and a speed of 30 outward carries the wall
            // to its outer limit, where Update settles the damage.
            attackTimer = 0;
            extraUpdates = 1;
            if(IsOnRightSide)
            {
                velocity.X = 30f;
            }
            else
            {
                velocity.X = -30f;
            }

            GameState_Playing.GetInstance().AddLagFrames(8);
            MIRIZOAudioEngine.PlaySound("Warship Core Deflect Spike Wall Attack", Center, 1f, -99f, true);
            base.WasReflected_Perfect(reflectDirection, player);
        }
        protected override void invincibleHitBehaviour(Vector2 bulletDirection)
        {
            gotHit();
            base.invincibleHitBehaviour(bulletDirection);
        }
        protected override void onTakeDamage(int damageAmount, Vector2 bulletDirection, int weaponCode)
        {
            gotHit();
            base.onTakeDamage(damageAmount, bulletDirection, weaponCode);
        }
        void gotHit()
        {
            // Hits during the charge phase do not move the wall.
            if(attackTimer < 0)
            {
                return;
            }

            if (movedBackThisFrame)
            {
                return;
            }
            movedBackThisFrame = true;


            int moveBack = MIRIZODifficultyEngine.GetValue(B_WarshipCore_PI._spikedWallMoveBack);

            // In slowed time the push is cut to 75%, e.g. 40 becomes 30.
            if(MIRIZOTimeEngine.TimeSpeed < 1)
            {
                moveBack = (int)(moveBack * 0.75f);
            }

            if (IsOnRightSide)
            {
                center.X += moveBack;
            }
            else
            {
                center.X -= moveBack;
            }

            MIRIZOAudioEngine.PlaySound("Warship Core Shoot Wall Back", Center, 1f, -99f, false);

            
            // Here the wall may go up to 16 px past its limits, and the clamp in the next Update
            // pulls it back to the exact limit.
            if (center.X > MaxPosition_X+16)
            {
                center.X = MaxPosition_X + 16;
                Velocity = Vector2.Zero;
            }
            if (center.X < MinPosition_X-16)
            {
                center.X = MinPosition_X - 16;
                Velocity = Vector2.Zero;
            }
        }
    }
}
