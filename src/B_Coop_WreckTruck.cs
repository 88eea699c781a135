/*
 * A larger spinning truck wreck spawned by WE_Coop_VehiclePlatform_Truck. It runs the same
 * tumble-and-bounce loop as the car wreck, but with two hitboxes, stronger bounces and a
 * three-frame wheel cycle. Update rotates the hull, calls the base Boss update, bounces off the
 * room floor using the lower hitbox edge, then teleports both hitboxes onto their rotated offsets.
 * Draw mirrors those offsets for the wheels.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace Bleed_II
{
    public class B_Coop_WreckTruck : Boss
    {
        /// <summary>
        /// Tile and entity collision are off, so floor contact comes only from the bounce test in
        /// Update.
        /// </summary>
        public B_Coop_WreckTruck() : base()
        {
            Width = 280;
            Height = 280;

            weight = 2.25f;
            invincible = true;
            maxHealth = 9999;

            damage = 10;
            knockback = 20;

            alwaysUpdate = true;

            collidesWithEntities = false;
            collidesWithTiles = false;
        }




        public override int GetDrawOrder() { return 100; }

        Texture2D spriteSheet;
        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/2_coop");

            base.loadContent();
        }




        float rotationDeg;
        /// <summary>
        /// The setter wraps once per set: -2 becomes 358 and 362 becomes 2. A value more than one
        /// turn out of range stays outside 0 to 360.
        /// </summary>
        public float RotationDeg
        {
            get { return rotationDeg; }
            set
            {
                rotationDeg = value;

                if (rotationDeg < 0)
                    rotationDeg += 360;
                if (rotationDeg > 360)
                    rotationDeg -= 360;
            }
        }

        /// <summary>
        /// At RotationDeg 90, (20, -64)*4 = (80, -256) rotates to (256, 80), and (0, 69)*4 = (0,
        /// 276) rotates to (-276, 0). The front and back boxes therefore sit at opposite ends of
        /// the hull.
        /// </summary>
        Vector2 HitboxPositionF { get { return Center + Microsoft.Xna.Framework.Vector2.Transform(new Vector2(20, -64) * 4, Matrix.CreateRotationZ(MathHelper.ToRadians(RotationDeg))); } }
        Vector2 HitboxPositionB { get { return Center + Microsoft.Xna.Framework.Vector2.Transform(new Vector2(0, 69) * 4, Matrix.CreateRotationZ(MathHelper.ToRadians(RotationDeg))); } }

        /// <summary>
        /// This reads the hitbox positions left from the previous Update, because the teleports
        /// happen at the end of Update.
        /// </summary>
        float hitboxesMaxY { get { return Math.Max(hitboxF.MaxY, hitboxB.MaxY); } }

        EnemyHitbox hitboxF;
        EnemyHitbox hitboxB;
        /// <summary>
        /// The front box is 160 square and the back box 220 square. The 90-degree start matches the
        /// hull angle the platform truck draws.
        /// </summary>
        public override void Initialize()
        {
            hitboxF = MIRIZOEntityEngine.Make_EnemyHitbox(160, 160, this, true);
            hitboxB = MIRIZOEntityEngine.Make_EnemyHitbox(220, 220, this, true);

            RotationDeg = 90;
            rotationSpeed = START_ROTATION_SPEED;

            base.Initialize();
        }

        /// <summary>
        /// Initialize sets the speed to 1.25. Each bounce adds 1.5, giving 2.75 and then the cap of
        /// 4.
        /// </summary>
        const float START_ROTATION_SPEED = 1.25f;
        float rotationSpeed = 1.5f;
        public override void Update(float elapsedTimeMilliseconds)
        {
            RotationDeg -= rotationSpeed * MIRIZOTimeEngine.TimeSpeed;

            base.Update(elapsedTimeMilliseconds);

            // Only a falling wreck bounces, so setting Velocity.Y to -30 stops a repeat trigger on
            // the next frame.
            if (Velocity.Y > 0 && hitboxesMaxY > BossRoom_MaxY - 32)
            {
                Game1.Camera.Shake(25, 0.95f);
                MIRIZOAudioEngine.PlaySound("Kitty Chopper Car Hit Ground", Center, 1, -99f, true);
                velocity.Y = -30;
                velocity.X -= 7;

                rotationSpeed += 1.5f;
                if (rotationSpeed >= 4)
                    rotationSpeed = 4;
            }

            if (Center.X < BossRoom_MinY - 640)
                alive = false;

            //  wheel animation
            wheelAnimTimer += elapsedTimeMilliseconds;
            // There are three frames, 0 to 2, each held for at least 31 ms. The source x is
            // frame*42.
            if (wheelAnimTimer >= 31)
            {
                wheelFrameX++;
                if (wheelFrameX > 2)
                    wheelFrameX = 0;

                wheelAnimTimer = 0;
            }

            // The hitboxes follow the position and rotation settled earlier in this Update.
            hitboxF.Teleport(HitboxPositionF);
            hitboxB.Teleport(HitboxPositionB);
        }

        int wheelFrameX;
        float wheelAnimTimer;
        Vector2 wheelFront_Position { get { return Center + Microsoft.Xna.Framework.Vector2.Transform(new Vector2(42, -75) * 4, Matrix.CreateRotationZ(MathHelper.ToRadians(RotationDeg))); } }
        Vector2 wheelBack_Position { get { return Center + Microsoft.Xna.Framework.Vector2.Transform(new Vector2(42, 54) * 4, Matrix.CreateRotationZ(MathHelper.ToRadians(RotationDeg))); } }
        public override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(spriteSheet, Center, new Rectangle(260, 224, 114, 216), Color.White, MathHelper.ToRadians(RotationDeg), new Vector2(50, 108), 4, SpriteEffects.None, 0);

            // The wheel angle is offset by -90, so the wheels start unrotated at the initial 90
            // degrees.
            spriteBatch.Draw(spriteSheet, wheelFront_Position, new Rectangle(wheelFrameX * 42, 424, 42, 42), Color.White, MathHelper.ToRadians(RotationDeg-90), new Vector2(21), 4, SpriteEffects.None, 0);
            spriteBatch.Draw(spriteSheet, wheelBack_Position, new Rectangle(wheelFrameX * 42, 424, 42, 42), Color.White, MathHelper.ToRadians(RotationDeg-90), new Vector2(21), 4, SpriteEffects.None, 0);

            base.Draw(spriteBatch);

            if (MIRIZOCheatEngine.DrawHitboxes)
            {
                hitboxF.Draw(spriteBatch);
                hitboxB.Draw(spriteBatch);
            }
        }
    }
}
