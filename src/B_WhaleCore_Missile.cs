/*
 * A missile the whale-core boss fires across its room: it picks a random velocity from difficulty
 * values, flies toward the far side, and dies on hitting a tile or leaving the camera. A front
 * hitbox kept at the nose can be perfectly reflected. A reflection that opposes the nose turns the
 * missile into a spinning projectile that ignores collisions and explodes on any active
 * B_WhaleCore near it. SetBossRoomDimensions gives the missile its velocity, and Initialize
 * creates the hitbox that Update, Draw and SetReflectType use.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Steamworks;

namespace Bleed_II
{
    public class B_WhaleCore_Missile: Boss
    {
        Texture2D spriteSheet;

        EnemyHitbox hb_front;
        bool wasReflected;
        float rotationRad;

        int animFrameY;
        float animTimer;


        public B_WhaleCore_Missile(): base()
        {
            Width = 104;
            Height = 40;
            weight = 0;

            maxHealth = 50;
            damage = 5;
            knockback = 10;

            alwaysUpdate = true;
            blocksBigShots = false;
            collidesWithEntities = false;
            collidesWithTiles = true;
        }

        public override int GetDrawOrder()
        {
            return 540;
        }

        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/7_whaleCore");

            base.loadContent();
        }

        public override void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
        {
            base.SetBossRoomDimensions(minX, maxX, minY, maxY);

            // Random.Next excludes its upper bound, so a speed value of 10 gives 10 to 15. The
            // speed is negated when the missile spawns right of the room centre, so it always
            // heads across the room.
            velocity.X = Game1.RandomNumber.Next((int)MIRIZODifficultyEngine.GetValue(B_WhaleCore._missileSpeedX), (int)MIRIZODifficultyEngine.GetValue(B_WhaleCore._missileSpeedX) + 6);
            if (Center.X > BossRoom_CenterX)
                velocity.X *= -1;

            // Vertical speed ranges from -speedY to +speedY inclusive.
            velocity.Y = Game1.RandomNumber.Next(-(int)MIRIZODifficultyEngine.GetValue(B_WhaleCore._missileSpeedY), (int)MIRIZODifficultyEngine.GetValue(B_WhaleCore._missileSpeedY) + 1);

            // Tile collision is off while the missile enters from outside the room; Update turns
            // it back on once the missile is inside.
            collidesWithTiles = false;
        }
        public void SetReflectType(ReflectType missileColour)
        {
            hb_front.ReflectType = missileColour;
        }

        private Vector2 hbFront_Position
        {
            // Unreflected, the rotation is ±90°, so rotating (0,-84) gives (84,0) or (-84,0),
            // putting the hitbox 84 px ahead in the direction of travel.
            get { return Center + Vector2.Transform(new Vector2(0, -84), Matrix.CreateRotationZ(RotationRad)); }
        }

        public override void Initialize()
        {
            maxHealth = (int)MIRIZODifficultyEngine.GetValue(B_WhaleCore._missileHealth);
            hb_front = MIRIZOEntityEngine.Make_EnemyHitbox(48, 48, this, false);

            hb_front.ReflectType = ReflectType.Unreflectable;

            wasReflected = false;
            ignoreAllCollisions = false;

            base.Initialize();
        }


        public override void Update(float elapsedTimeMilliseconds)
        {
            // Reset every frame, so extraUpdates is 1 only while the missile is reflected.
            extraUpdates = 0;
            if (wasReflected)
            {
                extraUpdates = 1;

                collidesWithTiles = true;
                ignoreAllCollisions = true;

                // Spins 12° per update, scaled by time speed, in the direction of horizontal
                // travel.
                if (Velocity.X < 0)
                    rotationRad -= MathHelper.ToRadians(12) * MIRIZOTimeEngine.TimeSpeed;
                else
                    rotationRad += MathHelper.ToRadians(12) * MIRIZOTimeEngine.TimeSpeed;

                // Tests the missile's 96 px box against a 1400 by 300 box centred on each core.
                // Only the first overlapping core is hit, then the missile explodes.
                foreach (B_WhaleCore a in MIRIZOEntityEngine.FindAllActive<B_WhaleCore>())
                    if (Center.X - 48 < a.Center.X + 700 && Center.X + 48 > a.Center.X - 700)
                        if (Center.Y - 48 < a.Center.Y + 150 && Center.Y + 48 > a.Center.Y - 150)
                        {
                            a.HitByReflectedMissile();

                            MIRIZOParticleEngine.GetInstance().Make_Explosion(Center, 7, 6);
                            alive = false;
                            break;
                        }
                // Parks the hitbox far away so a reflected missile can't be struck again.
                hb_front.Teleport(new Vector2(-8888));

                // Reflected missiles get a wider 512 px margin on either side, against 256 ahead
                // before reflection.
                if (Center.X < Game1.Camera.ViewArea.Left - 512 || Center.X > Game1.Camera.ViewArea.Right + 512)
                    alive = false;
            }
            else
            {
                ignoreAllCollisions = false;

                // Keeps the stored angle equal to the heading, so a later spin starts from where
                // the missile points.
                rotationRad = RotationRad;

                // Stops downward drift 48 px above the room floor and clamps the centre there.
                if (Velocity.Y > 0)
                    if (Center.Y > BossRoom_MaxY - 48)
                    {
                        velocity.Y = 0;
                        center.Y = BossRoom_MaxY - 48;
                    }
                // Re-enables tile collision once the trailing edge has entered the room.
                if (Velocity.X < 0 && MaxX < BossRoom_MaxX || Velocity.X > 0 && MinX > BossRoom_MinX)
                    collidesWithTiles = true;
                if ((Velocity.X < 0 && Center.X < Game1.Camera.ViewArea.Left - 256) || (Velocity.X > 0 && Center.X > Game1.Camera.ViewArea.Right + 256))
                    alive = false;

                hb_front.Teleport(hbFront_Position);
            }

            base.Update(elapsedTimeMilliseconds);

            animTimer += elapsedTimeMilliseconds;
            // Cycles frames 0 to 2 every 50 ms; the timer is zeroed, not reduced, so any overshoot
            // is dropped.
            if (animTimer >= 50)
            {
                animFrameY++;
                if (animFrameY > 2)
                    animFrameY = 0;

                animTimer = 0;
            }
        }

        public override void WasReflected_Perfect(Vector2 reflectDirection, Player player)
        {
            // Marked unreflectable before any early return, so later reflect attempts do nothing.
            ReflectType = ReflectType.Unreflectable;
            hb_front.ReflectType = ReflectType.Unreflectable;

            if (wasReflected)
                return;

            Vector2 frontDirection = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(RotationRad));

            // The reflect must push against the nose. A unit direction straight back gives a dot
            // of -1 and passes; a perpendicular one gives 0 and is rejected.
            if (Vector2.Dot(reflectDirection, MIRIZOUtility.SafeNormalize(frontDirection)) > -0.15f)
                return;

            GameState_Playing.GetInstance().AddLagFrames(1);
            Velocity = MIRIZOUtility.SafeNormalize(reflectDirection) * 20;
            wasReflected = true;
            // Health is refilled when the reflection turns the missile around.
            health = MaxHealth;
            base.WasReflected_Perfect(reflectDirection, player);
        }

        protected override void onTileCollision_Ceiling(Vector2 adjVector, int tileNumber)
        {
            die(false);
        }

        protected override void onTileCollision_Floor(Vector2 adjVector, int tileNumber)
        {
            die(false);
        }

        protected override void onTileCollision_LeftSide(Vector2 adjVector, int tileNumber)
        {
            die(false);
        }

        protected override void onTileCollision_RightSide(Vector2 adjVector, int tileNumber)
        {
            die(false);
        }

        /// <summary>
        /// Tile hits pass false, so MakeMissileExplosion receives true for them.
        /// </summary>
        protected override void die(bool killedByPlayer = true)
        {
            Enemy.MakeMissileExplosion(Center, !killedByPlayer);
            base.die(killedByPlayer);
        }

        /// <summary>
        /// Removes the missile without calling die, so only a particle explosion is made.
        /// </summary>
        public void KillMe()
        {
            alive = false;
            MIRIZOParticleEngine.GetInstance().Make_Explosion(Center, 7, 6);
        }

        private float RotationRad
        {
            get
            {
                // Before reflection the angle depends only on horizontal direction, and zero
                // counts as left.
                if (wasReflected)
                    return rotationRad;
                else if (Velocity.X <= 0)
                    return MathHelper.ToRadians(-90);
                else
                    return MathHelper.ToRadians(90);
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Draws the body and then a tinted overlay whose column is set by the hitbox's reflect
            // type. Both are scaled 4x about the same origin.
            spriteBatch.Draw(spriteSheet, Center + FlinchVector, new Rectangle(506, animFrameY * 64, 30, 64),
                Color.White, RotationRad, new Vector2(15, 30), 4, SpriteEffects.None, 0);

            spriteBatch.Draw(spriteSheet, Center + FlinchVector, new Rectangle(740 + hb_front.ReflectTextureOffset * 30, animFrameY * 64, 30, 64),
                    hb_front.ReflectColour, RotationRad, new Vector2(15, 30), 4, SpriteEffects.None, 0);

            base.Draw(spriteBatch);

            if (MIRIZOCheatEngine.DrawHitboxes)
                hb_front.Draw(spriteBatch);
        }
    }

}
