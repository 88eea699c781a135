/*
 * A truck platform built from two parented hurtboxes, a small front one and a large back one, plus
 * one 22.5-degree sloped floor over the front. Initialize creates these pieces, and Update
 * animates the three-frame wheels. Update then either re-teleports each piece to its offset from
 * Center with the vehicle's velocity or, once any field is null, clears the rest and marks the
 * vehicle dead. spawnWreck replaces the truck with a B_Coop_WreckTruck placed near the drawn hull.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class WE_Coop_VehiclePlatform_Truck : WE_Coop_VehiclePlatform
    {
        public WE_Coop_VehiclePlatform_Truck()
            : base()
        {
            // (-75, -44)*4 = (-300, -176); every offset here is in sprite pixels times 4.
            drawOriginOffset = new Vector2(-75, -44) * 4;
        }

        public override int GetLaserBlockerHeight() { return 288; }
        public override void Initialize()
        {
            // Only the front gets a sloped floor. Both hurtboxes are parented to the vehicle,
            // while the floor is only positioned from Update.
            sf_front = MIRIZOEntityEngine.MakeGenericEntity<SlopedFloor>(Vector2.Zero, Vector2.Zero);
            sf_front.RotationDegrees = 22.5f;
            sf_front.Width = 128;
            sf_front.Height = 128;

            we_front = MIRIZOEntityEngine.MakeGenericEntity<WE_Coop_VehiclePlatform_Hurtbox>(Vector2.Zero, Vector2.Zero);
            we_front.SetParent(this);
            we_front.Width = 256;
            we_front.Height = 256;

            we_back = MIRIZOEntityEngine.MakeGenericEntity<WE_Coop_VehiclePlatform_Hurtbox>(Vector2.Zero, Vector2.Zero);
            we_back.SetParent(this);
            we_back.Width = 640;
            we_back.Height = 448;

            base.Initialize();
        }


        #region HitboxStuff

        WE_Coop_VehiclePlatform_Hurtbox we_front;   //  the little thing on the front where the main gun is
        WE_Coop_VehiclePlatform_Hurtbox we_back;  //  basically, everywhere other than the little part above where the gun is

        /// <summary>
        /// The front box sits at Center + (-12, -48) and the back box at (-396, -144). The sloped
        /// floor below, at (-12, -208), shares the front box's x.
        /// </summary>
        Vector2 we_front_Position { get { return Center + (new Vector2(-3, -12) * 4); } }
        Vector2 we_back_Position { get { return Center + (new Vector2(-99, -36) * 4); } }
        SlopedFloor sf_front;   //  to make slope under the hurtboxes

        Vector2 sf_front_Position { get { return Center + (new Vector2(-3, -52) * 4); } }

        #endregion


        public override void Update(float elapsedTimeMilliseconds)
        {
            base.Update(elapsedTimeMilliseconds);

            //  updates wheel animation (which is a visual element that has to be handled here)
            wheelAnimTimer += elapsedTimeMilliseconds;
            // There are three frames, 0 to 2, each held for 31 ms or more. The source x is
            // frame*42, i.e. 0, 42 or 84.
            if (wheelAnimTimer >= 31)
            {
                wheelFrameX++;
                if (wheelFrameX > 2)
                    wheelFrameX = 0;

                wheelAnimTimer = 0;
            }

            // A null field means killHitboxes already ran or a piece was never made. The vehicle
            // then removes whatever remains and ends without moving anything.
            if (we_front == null || we_back == null || sf_front == null)
            {
                killHitboxes();
                alive = false;
                return;
            }

            //  hitbox/sloped floor movement
            we_front.Teleport(we_front_Position);
            // Velocity is copied along with position, so each piece reports the vehicle's motion.
            we_front.Velocity = Velocity;
            we_back.Teleport(we_back_Position);
            we_back.Velocity = Velocity;

            sf_front.Teleport(sf_front_Position);
            sf_front.Velocity = Velocity;
        }

        /// <summary>
        /// Each field is checked and then nulled, so a repeat call does nothing more. The hurtboxes
        /// are killed; the sloped floor is only moved to (-9999, -9999).
        /// </summary>
        protected override void killHitboxes()
        {
            if (we_front != null)
                we_front.KillMe();
            we_front = null;
            if (we_back != null)
                we_back.KillMe();
            we_back = null;

            if (sf_front != null)
                sf_front.Teleport(new Vector2(-9999));
            sf_front = null;
        }

        protected override void spawnWreck()
        {
            // The wreck appears at Center + (-300, -168), 8 px below the hull's draw offset, with
            // launch velocity (-2, -20), steeper than the car's -16. The bounds passed are the
            // camera view widened by 128 px each side, 0, and this vehicle's MaxY.
            B_Coop_WreckTruck wreck = MIRIZOEntityEngine.MakeGenericEntity<B_Coop_WreckTruck>(Center + (new Vector2(-75, -42) * 4), new Vector2(-2, -20));
            wreck.SetBossRoomDimensions((int)Game1.Camera.ViewArea.Left - 128, (int)Game1.Camera.ViewArea.Right + 128, 0, (int)MaxY);
        }

        protected override void MakeDamageParticles()
        {
            if (MIRIZOUtility.GetRandomBool(60))
                MIRIZOAudioEngine.PlaySound("Explosion Small", Center, Game1.RandomNumber.Next(70, 95) * 0.01f, -99f, false);
            // Volume ranges from 0.70 to 0.94. Explosions span MinX - 512 to MaxX - 160
            // horizontally and MinY - 256 to MaxY vertically, narrower on the right than the car's
            // but taller.
            Boss.MakeParticle_LittleExplosion((int)MinX-512, (int)MaxX-160, (int)MinY-256, (int)MaxY);
        }


        #region Drawing

        int wheelFrameX;
        float wheelAnimTimer;
        public override void Draw(SpriteBatch spriteBatch)
        {
            // The hull uses the truck wreck's rectangle and its starting 90 degrees. Shake applies
            // to the hull only; flinch applies to both hull and wheels.
            spriteBatch.Draw(spriteSheet, DrawOrigin + flinchVector + shakeVector, new Rectangle(260, 224, 114, 216), Color.White, MathHelper.ToRadians(90), new Vector2(50, 108), 4, SpriteEffects.None, 0);

            //  wheels
            spriteBatch.Draw(spriteSheet, Center + flinchVector, new Rectangle(wheelFrameX * 42, 424, 42, 42), Color.White, 0, new Vector2(21), 4, SpriteEffects.None, 0);
            // The rear wheel is 128*4 = 512 px left of the front wheel at Center.
            spriteBatch.Draw(spriteSheet, Center + flinchVector + (new Vector2(-128, 0) * 4), new Rectangle(wheelFrameX * 42, 424, 42, 42), Color.White, 0, new Vector2(21), 4, SpriteEffects.None, 0);

            base.Draw(spriteBatch);

            //  hitbox drawing
            if (MIRIZOCheatEngine.DrawHitboxes)
            {
                // These draw calls rely on Update having kept all three pieces set.
                we_front.Draw(spriteBatch);
                we_back.Draw(spriteBatch);

                sf_front.Draw(spriteBatch);
            }
        }

        #endregion
    }
}
