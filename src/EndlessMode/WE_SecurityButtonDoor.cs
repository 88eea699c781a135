/*
 * A barrier that stays closed until all of its linked buttons are lit at the same moment, then
 * opens in three steps tracked by doorPhase. Phase 0 polls the buttons on each Update; once all
 * are Active it sends purple smoke along its length and moves to phase 1. Phase 1 locks every
 * button lit through DoorOpened and waits about 600 ms. Phase 2 calls die, which shakes the
 * camera, sets off explosions and removes the door. The long side runs along y, or along x when
 * the door is horizontal, and in that case every offset and sprite is rotated 90 degrees.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;

namespace Bleed_II.EndlessMode {
    public class WE_SecurityButtonDoor : WorldEntity{
        
        public WE_SecurityButtonDoor() {
            Width = 64;
            Height = 64; 
            blocksBigShots = true;
        }

        List<WE_SecurityButton> buttonList = new List<WE_SecurityButton>();
        bool isHorizontal;
        int doorPhase;
        float doorTimer;

        private int PAUSE_BEFORE_OPENING {
            get { return 600; }
        }

        public override void Initialize() {
            buttonList.Clear();
            Width = 64;
            Height = 64;
            doorPhase = 0;
            doorTimer = 0;
            base.Initialize();
            // This is cleared after base.Initialize, so a reused door starts out vertical until
            // SetParameters runs again.
            isHorizontal = false;
        }

        /// <summary>
        /// Only the long side grows: a vertical door of 5 tiles becomes 64 wide and 5 * TileSize +
        /// 8 high. The buttons are copied into buttonList, so later changes to the caller's list do
        /// not reach the door.
        /// </summary>
        public void SetParameters(int heightInTiles, List<WE_SecurityButton> newButtonlist, bool isHorizontal) {
            this.isHorizontal = isHorizontal;
            Width = 64;
            Height = 64;
            if (this.isHorizontal) {
                Width = (heightInTiles * Game1.TileSize) + 8;
            } else {
                Height = (heightInTiles * Game1.TileSize) + 8;
            }
            buttonList.Clear();
            foreach (WE_SecurityButton butt in newButtonlist) {
                buttonList.Add(butt);
            }
        }

        public override void Update(float elapsedTimeMilliseconds) {
            if (doorPhase == 0) {
                // With an empty button list this stays true, so such a door begins opening on its
                // first Update.
                bool buttons = true;

                foreach (WE_SecurityButton b in buttonList) {
                    if (!b.Active) {
                        buttons = false;
                        break;
                    }
                }

                if (buttons) {
                    MIRIZOAudioEngine.PlaySound("Mine Attach", Center);
                    // Integer division gives about the door length in tiles minus 2 pairs of
                    // puffs, each pair mirrored about Center along the long axis; short doors get
                    // no puffs.
                    for (int j = 0; j < longestDimension / Game1.TileSize - 2; j++) {
                        MIRIZOParticleEngine.GetInstance().Make_ColouredSmoke(Center + Vector2.Transform(new Vector2(0, Game1.TileSize * j) + MIRIZOUtility.GetRandomVector2() * 32, Matrix.CreateRotationZ(rotationRad))
                                , MIRIZOUtility.GetRandomVector2() * 4, ReflectType.Purple, true);
                        MIRIZOParticleEngine.GetInstance().Make_ColouredSmoke(Center - Vector2.Transform(new Vector2(0, Game1.TileSize * j) + MIRIZOUtility.GetRandomVector2() * 32, Matrix.CreateRotationZ(rotationRad))
                                , MIRIZOUtility.GetRandomVector2() * 4, ReflectType.Purple, true);
                    }

                    doorPhase++;
                    doorTimer = 0;
                }
            } else if (doorPhase == 1) {
                // This block runs only on the first tick of phase 1, because setting doorTimer to
                // 1 keeps DoorOpened from being sent again.
                if (doorTimer <= 0) {
                    foreach (WE_SecurityButton b in buttonList) {
                        b.DoorOpened();
                    }
                    doorTimer = 1;
                }
                doorTimer += elapsedTimeMilliseconds;

                // Counting starts from 1, so the wait is slightly under 600 ms of elapsed time.
                if (doorTimer >= PAUSE_BEFORE_OPENING) {
                    doorPhase++;
                    doorTimer = 0;
                }
            } else {
                die();
            }

            base.Update(elapsedTimeMilliseconds);
        }

        /// <summary>
        /// Removes the door without any of the effects that die produces.
        /// </summary>
        public void KillMe() {
            alive = false;
        }

        private void die() {
            GameState_Playing.Camera.Shake(32f, 0.925f);
            MIRIZOAudioEngine.PlaySound("Blast Jumper Single mini explosion for ending", Center);

            MIRIZOParticleEngine.GetInstance().Make_Explosion(Center + Vector2.Transform(new Vector2(0, -128), Matrix.CreateRotationZ(rotationRad))
                , 0, 5, false);

            MIRIZOParticleEngine.GetInstance().Make_Explosion(new Vector2(Center.X, Center.Y)
                , 0, 5, false);

            MIRIZOParticleEngine.GetInstance().Make_Explosion(Center + Vector2.Transform(new Vector2(0, -128), Matrix.CreateRotationZ(rotationRad + MathHelper.ToRadians(180.0f)))
                , 0, 5, false);

            // Uses the same spread as the opening smoke, but the puffs move three times as fast.
            for (int j = 0; j < longestDimension / Game1.TileSize - 2; j++) {
                MIRIZOParticleEngine.GetInstance().Make_ColouredSmoke(Center + Vector2.Transform(new Vector2(0, Game1.TileSize * j) + MIRIZOUtility.GetRandomVector2() * 32, Matrix.CreateRotationZ(rotationRad))
                        , MIRIZOUtility.GetRandomVector2() * 12, ReflectType.Purple, true);
                MIRIZOParticleEngine.GetInstance().Make_ColouredSmoke(Center - Vector2.Transform(new Vector2(0, Game1.TileSize * j) + MIRIZOUtility.GetRandomVector2() * 32, Matrix.CreateRotationZ(rotationRad))
                        , MIRIZOUtility.GetRandomVector2() * 12, ReflectType.Purple, true);
            }

            alive = false;
        }

        private int longestDimension {
            get {
                if (isHorizontal) return Width;
                else return Height;
            }
        }

        private Vector2 CapTopPos {
            get { 
                
                // The caps sit 64 in from each end along the long axis: with a long side of 328
                // they are 100 either side of Center.
                return Center + Vector2.Transform(new Vector2(0, -(longestDimension / 2) + 64), Matrix.CreateRotationZ(rotationRad));
            }
        }

        private Vector2 CapBotPos {
            get {

                return Center + Vector2.Transform(new Vector2(0, (longestDimension / 2) - 64), Matrix.CreateRotationZ(rotationRad));
            }
        }

        private int textureOffset {
            get {
                // Any phase after 0 shifts every source rectangle one 22-pixel column to the
                // right, which switches the door to its open look.
                if (doorPhase > 0)
                    return 1;
                else
                    return 0;
            }
        }

        /// <summary>
        /// Turning the vertical sprites by 90 degrees lays them horizontally, which is why all
        /// local offsets in this class put the long axis on y.
        /// </summary>
        private float rotationRad {
            get {
                if (isHorizontal)
                    return MathHelper.ToRadians(90.0f);
                else
                    return 0.0f;
            }
        }

        /// <summary>
        /// The line sprite is 2 pixels tall, so its vertical scale of longestDimension / 2 -
        /// TileSize stretches it to about longestDimension - 2 * TileSize, centred on Center. Each
        /// cap frame is 40 pixels tall and is drawn at scale 4.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch) {
            //line
            spriteBatch.Draw(MIRIZOResource.TextureEnemy, Center, new Rectangle(664 + textureOffset * 22, 446, 22, 2), Color.White, rotationRad, new Vector2(11, 1), new Vector2(4, (longestDimension / 2) - Game1.TileSize), SpriteEffects.None, 0);
            //caps top and bottom
            spriteBatch.Draw(MIRIZOResource.TextureEnemy, CapTopPos, new Rectangle(664 + textureOffset * (22), 396, 22, 40), Color.White, rotationRad, new Vector2(11, 20), 4, SpriteEffects.None, 0);
            spriteBatch.Draw(MIRIZOResource.TextureEnemy, CapBotPos, new Rectangle(664 + textureOffset * (22), 458, 22, 40), Color.White, rotationRad, new Vector2(11, 20), 4, SpriteEffects.None, 0);

            base.Draw(spriteBatch);
        }

    }
}
