/*
 * A spinning, invincible car wreck that tumbles across the boss room and bounces off its floor;
 * WE_Coop_VehiclePlatform_Car spawns it. Each Update first turns the hull by rotationSpeed and
 * calls the base Boss update. It then tests the lower end hitbox against the room floor to bounce,
 * advances the two-frame wheel animation, and finally moves the four hitboxes onto the hull's
 * rotated offsets. Draw uses the same rotated offsets for the wheels, so hull, wheels and hitboxes
 * all share RotationDeg.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace Bleed_II
{
    public class B_Coop_WreckCar : Boss
    {
        /// <summary>
        /// Tile and entity collision are off, so the floor bounce test in Update is the only
        /// contact this wreck has with the ground.
        /// </summary>
        public B_Coop_WreckCar() : base()
        {
            Width = 160;
            Height = 160;

            weight = 1.65f;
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
        /// The setter wraps by at most one turn: -1.5 becomes 358.5 and 361 becomes 1. A value more
        /// than one turn out, such as -400, is left outside 0 to 360.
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
        /// Each hitbox centre is a sprite-pixel offset, scaled by 4 to match the draw scale and
        /// rotated with the hull. At RotationDeg 90, (7, 69)*4 = (28, 276) becomes (-276, 28),
        /// which puts the back box left of Center; the front box lands at (276, 28).
        /// </summary>
        Vector2 hb_back_Position { get { return Center + Microsoft.Xna.Framework.Vector2.Transform(new Vector2(7, 69) * 4, Matrix.CreateRotationZ(MathHelper.ToRadians(RotationDeg))); } }
        Vector2 hb_midBack_Position { get { return Center + Microsoft.Xna.Framework.Vector2.Transform(new Vector2(6, 37) * 4, Matrix.CreateRotationZ(MathHelper.ToRadians(RotationDeg))); } }
        Vector2 hb_midFront_Position { get { return Center + Microsoft.Xna.Framework.Vector2.Transform(new Vector2(6, -37) * 4, Matrix.CreateRotationZ(MathHelper.ToRadians(RotationDeg))); } }
        Vector2 hb_front_Position { get { return Center + Microsoft.Xna.Framework.Vector2.Transform(new Vector2(7, -69) * 4, Matrix.CreateRotationZ(MathHelper.ToRadians(RotationDeg))); } }

        /// <summary>
        /// This is the lower bottom edge of the two end hitboxes. Update reads it before
        /// re-teleporting the boxes, so it reflects last frame's placement.
        /// </summary>
        float hitboxesMaxY { get { return Math.Max(hb_back.MaxY, hb_front.MaxY); } }

        EnemyHitbox hb_back;
        EnemyHitbox hb_midBack;
        EnemyHitbox hb_midFront;
        EnemyHitbox hb_front;
        /// <summary>
        /// The four 100x100 hitboxes are created here. Starting at 90 degrees matches the angle at
        /// which the platform car draws this same hull rectangle, so the wreck first appears in the
        /// platform's pose.
        /// </summary>
        public override void Initialize()
        {
            hb_back = MIRIZOEntityEngine.Make_EnemyHitbox(100, 100, this, true);
            hb_midBack = MIRIZOEntityEngine.Make_EnemyHitbox(100, 100, this, true);
            hb_midFront = MIRIZOEntityEngine.Make_EnemyHitbox(100, 100, this, true);
            hb_front = MIRIZOEntityEngine.Make_EnemyHitbox(100, 100, this, true);

            RotationDeg = 90;
            rotationSpeed = START_ROTATION_SPEED;

            base.Initialize();
        }

        /// <summary>
        /// Initialize replaces the 1.5 field value with this. Each floor bounce adds 1, so the
        /// speed goes 1.25, then 2.25, then stays at the cap of 3.
        /// </summary>
        const float START_ROTATION_SPEED = 1.25f;
        float rotationSpeed = 1.5f;
        public override void Update(float elapsedTimeMilliseconds)
        {
            // Rotation runs before base.Update and is scaled by MIRIZOTimeEngine.TimeSpeed, so the
            // spin follows the game's time scale.
            RotationDeg -= rotationSpeed * MIRIZOTimeEngine.TimeSpeed;

            base.Update(elapsedTimeMilliseconds);

            // The bounce fires only while falling (Velocity.Y > 0). Setting Velocity.Y to -25
            // therefore keeps it from retriggering on the next frame, even while the boxes are
            // still near the floor.
            if (Velocity.Y > 0 && hitboxesMaxY > BossRoom_MaxY - 32)
            {
                Game1.Camera.Shake(25, 0.95f);
                MIRIZOAudioEngine.PlaySound("Kitty Chopper Car Hit Ground", Center, 1, -99f, true);
                velocity.Y = -25;
                velocity.X -= 7;

                rotationSpeed++;
                if (rotationSpeed >= 3)
                    rotationSpeed = 3;
            }

            if (Center.X < BossRoom_MinY - 640)
                alive = false;

            //  wheel animation
            wheelAnimTimer += elapsedTimeMilliseconds;
            // Frames alternate every 31 ms or more, and the timer resets to 0, dropping any
            // overshoot. The source x is 126 + frame*34, i.e. 126 or 160.
            if (wheelAnimTimer >= 31)
            {
                wheelFrameX++;
                if (wheelFrameX > 1)
                    wheelFrameX = 0;

                wheelAnimTimer = 0;
            }

            // The hitboxes are moved last, after rotation, movement and bounce, so they match the
            // position Draw uses this frame.
            hb_back.Teleport(hb_back_Position);
            hb_midBack.Teleport(hb_midBack_Position);
            hb_midFront.Teleport(hb_midFront_Position);
            hb_front.Teleport(hb_front_Position);
        }

        int wheelFrameX;
        float wheelAnimTimer;
        Vector2 wheelFront_Position { get { return Center + Microsoft.Xna.Framework.Vector2.Transform(new Vector2(23, -56) * 4, Matrix.CreateRotationZ(MathHelper.ToRadians(RotationDeg))); } }
        Vector2 wheelBack_Position { get { return Center + Microsoft.Xna.Framework.Vector2.Transform(new Vector2(23, 47) * 4, Matrix.CreateRotationZ(MathHelper.ToRadians(RotationDeg))); } }
        public override void Draw(SpriteBatch spriteBatch)
        {
            // The hull is drawn around origin (25, 93) of its 65x184 source rectangle, at scale 4.
            spriteBatch.Draw(spriteSheet, Center, new Rectangle(0, 240, 65, 184), Color.White, MathHelper.ToRadians(RotationDeg), new Vector2(25, 93), 4, SpriteEffects.None, 0);

            // The wheels use RotationDeg - 90, so at the starting 90 degrees they are unrotated,
            // the same way the platform car draws them.
            spriteBatch.Draw(spriteSheet, wheelFront_Position, new Rectangle(126 + wheelFrameX * 34, 424, 34, 34), Color.White, MathHelper.ToRadians(RotationDeg-90), new Vector2(17, 17), 4, SpriteEffects.None, 0);
            spriteBatch.Draw(spriteSheet, wheelBack_Position, new Rectangle(126 + wheelFrameX * 34, 424, 34, 34), Color.White, MathHelper.ToRadians(RotationDeg-90), new Vector2(17, 17), 4, SpriteEffects.None, 0);

            base.Draw(spriteBatch);

            if (MIRIZOCheatEngine.DrawHitboxes)
            {
                hb_back.Draw(spriteBatch);
                hb_midBack.Draw(spriteBatch);
                hb_midFront.Draw(spriteBatch);
                hb_front.Draw(spriteBatch);
            }
        }
    }
}
