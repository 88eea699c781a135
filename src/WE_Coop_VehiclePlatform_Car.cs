/*
 * A car platform made of one parented hurtbox and three sloped floors: a flat roof and two ramps
 * at plus and minus 22.5 degrees. Initialize creates these pieces. Each Update re-teleports them
 * to fixed offsets from Center and gives them the vehicle's velocity. killHitboxes removes them
 * and nulls their fields, and once any field is null, the next Update ends the vehicle. spawnWreck
 * hands off to a B_Coop_WreckCar placed near where the hull is drawn.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class WE_Coop_VehiclePlatform_Car : WE_Coop_VehiclePlatform
    {
        public WE_Coop_VehiclePlatform_Car()
            : base()
        {
            // (-57, -25)*4 = (-228, -100). Every sprite offset in this class is multiplied by the
            // draw scale of 4.
            drawOriginOffset = new Vector2(-57, -25) * 4;
        }
        public override void Initialize()
        {
            // The hurtbox is parented to this vehicle; the sloped floors are not, and are only
            // positioned from Update.
            we_main = MIRIZOEntityEngine.MakeGenericEntity<WE_Coop_VehiclePlatform_Hurtbox>(Vector2.Zero, Vector2.Zero);
            we_main.SetParent(this);
            we_main.Width = 704;
            we_main.Height = 192;

            sf_roof = MIRIZOEntityEngine.MakeGenericEntity<SlopedFloor>(Vector2.Zero, Vector2.Zero);
            sf_roof.RotationDegrees = 0;
            sf_roof.Width = 96;
            sf_roof.Height = 128;

            sf_back = MIRIZOEntityEngine.MakeGenericEntity<SlopedFloor>(Vector2.Zero, Vector2.Zero);
            sf_back.RotationDegrees = -22.5f;
            sf_back.Width = 128;
            sf_back.Height = 128;

            sf_front = MIRIZOEntityEngine.MakeGenericEntity<SlopedFloor>(Vector2.Zero, Vector2.Zero);
            sf_front.RotationDegrees = 22.5f;
            sf_front.Width = 128;
            sf_front.Height = 128;

            base.Initialize();
        }


        #region HitboxStuff

        WE_Coop_VehiclePlatform_Hurtbox we_main;

        /// <summary>
        /// (-56, -8)*4 places the 704x192 hurtbox at Center + (-224, -32).
        /// </summary>
        Vector2 we_main_Position { get { return Center + (new Vector2(-56, -8) * 4); } }

        SlopedFloor sf_roof;   //  to make slope under the hurtboxes
        SlopedFloor sf_back;   //  to make slope under the hurtboxes
        SlopedFloor sf_front;   //  to make slope under the hurtboxes

        /// <summary>
        /// The roof sits at x -256, the back ramp at -384 and the front ramp at -128. The ramps are
        /// thus 128 px, one ramp width, on either side of the roof, and the roof is 31 px higher
        /// (-199 versus -168).
        /// </summary>
        Vector2 sf_roof_Position { get { return Center + (new Vector2(-64, -49.75f) * 4); } } 
        Vector2 sf_back_Position { get { return Center + (new Vector2(-96, -42) * 4); } } 
        Vector2 sf_front_Position { get { return Center + (new Vector2(-32, -42) * 4); } }

        #endregion


        public override void Update(float elapsedTimeMilliseconds)
        {
            base.Update(elapsedTimeMilliseconds);

            //  updates wheel animation (which is a visual element that has to be handled here)
            wheelAnimTimer += elapsedTimeMilliseconds;
            // There are two wheel frames, each held for at least 31 ms. This runs before the null
            // check, so it still advances on the frame the vehicle ends.
            if (wheelAnimTimer >= 31)
            {
                wheelFrameX++;
                if (wheelFrameX > 1)
                    wheelFrameX = 0;

                wheelAnimTimer = 0;
            }

            // Once killHitboxes has nulled these fields, or one was never set, the vehicle clears
            // whatever remains and marks itself dead instead of teleporting a null reference.
            if (we_main == null || sf_roof == null || sf_back == null || sf_front == null)
            {
                killHitboxes();
                alive = false;
                return;
            }

            //  hitbox/sloped floor movement
            we_main.Teleport(we_main_Position);
            // Each piece receives the vehicle's velocity as well as its position, so it reports
            // the same motion as the body it is fixed to.
            we_main.Velocity = Velocity;

            sf_roof.Teleport(sf_roof_Position);
            sf_roof.Velocity = Velocity;
            sf_back.Teleport(sf_back_Position);
            sf_back.Velocity = Velocity;
            sf_front.Teleport(sf_front_Position);
            sf_front.Velocity = Velocity;
        }

        /// <summary>
        /// Each field is checked before use and then nulled, so a repeat call does nothing further.
        /// The hurtbox is killed, while the sloped floors are only moved far off to (-9999, -9999).
        /// </summary>
        protected override void killHitboxes()
        {
            if (we_main != null)
                we_main.KillMe();
            we_main = null;

            if (sf_roof != null)
                sf_roof.Teleport(new Vector2(-9999));
            sf_roof = null;
            if (sf_back != null)
                sf_back.Teleport(new Vector2(-9999));
            sf_back = null;
            if (sf_front != null)
                sf_front.Teleport(new Vector2(-9999));
            sf_front = null;
        }

        protected override void spawnWreck()
        {
            // The wreck spawns at Center + (-228, -92), 8 px below the hull's draw offset, with
            // velocity (-2, -16). The bounds passed are the camera view widened by 128 px on each
            // side, 0, and this vehicle's MaxY.
            B_Coop_WreckCar wreck = MIRIZOEntityEngine.MakeGenericEntity<B_Coop_WreckCar>(Center + (new Vector2(-57, -23) * 4), new Vector2(-2, -16));
            wreck.SetBossRoomDimensions((int)Game1.Camera.ViewArea.Left - 128, (int)Game1.Camera.ViewArea.Right + 128, 0, (int)MaxY);
        }

        protected override void MakeDamageParticles()
        {
            // Volume is Next(70, 95) * 0.01, which gives 0.70 to 0.94 because the upper bound is
            // exclusive. Explosions are scattered from 512 px left of MinX to 80 px right of MaxX,
            // and from 128 px above MinY down to MaxY.
            if (MIRIZOUtility.GetRandomBool(60))
                MIRIZOAudioEngine.PlaySound("Explosion Small", Center, Game1.RandomNumber.Next(70, 95) * 0.01f, -99f, false);
            Boss.MakeParticle_LittleExplosion((int)MinX - 512, (int)MaxX + 80, (int)MinY - 128, (int)MaxY);
        }

        #region Drawing

        int wheelFrameX;
        float wheelAnimTimer;
        public override void Draw(SpriteBatch spriteBatch)
        {
            // This is the same hull rectangle and 90-degree angle that B_Coop_WreckCar starts
            // with. The hull gets both the flinch and shake offsets; the wheels get only flinch.
            spriteBatch.Draw(spriteSheet, DrawOrigin + flinchVector + shakeVector, new Rectangle(0, 240, 65, 184), Color.White, MathHelper.ToRadians(90), new Vector2(25, 93), 4, SpriteEffects.None, 0);

            //  wheels
            spriteBatch.Draw(spriteSheet, Center + flinchVector, new Rectangle(126 + wheelFrameX * 34, 424, 34, 34), Color.White, 0, new Vector2(17, 17), 4, SpriteEffects.None, 0);
            // The rear wheel is 104*4 = 416 px left of the front wheel at Center.
            spriteBatch.Draw(spriteSheet, Center + flinchVector + (new Vector2(-104, 0) * 4), new Rectangle(126 + wheelFrameX * 34, 424, 34, 34), Color.White, 0, new Vector2(17, 17), 4, SpriteEffects.None, 0);

            base.Draw(spriteBatch);

            //  hitbox drawing
            if (MIRIZOCheatEngine.DrawHitboxes)
            {
                // These draw calls rely on Update having kept all four pieces set.
                we_main.Draw(spriteBatch);

                sf_roof.Draw(spriteBatch);
                sf_back.Draw(spriteBatch);
                sf_front.Draw(spriteBatch);
            }
        }

        #endregion
    }
}
