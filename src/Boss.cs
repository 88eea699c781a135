/*
 * Base for boss enemies: it keeps a rectangular boss room, marks the boss to be always updated and
 * drawn and to block big shots, and records an exhibition message when the player kills it. Static
 * helpers spawn explosion particles through the particle engine singleton using random positions,
 * angles and staggered launch delays. Subclasses call makeParticles_RandomExplosions once per
 * update with the elapsed milliseconds; its timer lives on the instance, so each boss paces its
 * own explosions.
 */
using System;
using Microsoft.Xna.Framework;
namespace Bleed_II {
    public abstract class Boss : Enemy {

        private int bossRoom_MinX;
        /// <summary>
        /// The max bounds start at 9999 and the min bounds at 0, so a room that was never set spans
        /// 0 to 9999 on both axes.
        /// </summary>
        private int bossRoom_MaxX = 9999;
        private int bossRoom_MinY;
        private int bossRoom_MaxY = 9999;

        public Boss() {
            blocksBigShots = true;
            alwaysUpdate = true;
            alwaysDraw = true;
        }

        public virtual void Activate() {
            alive = true;
        }
        public virtual void Deactivate() {
            alive = false;
        }

        public int BossRoom_MinX { get { return bossRoom_MinX; } }
        public int BossRoom_MaxX { get { return bossRoom_MaxX; } }
        public int BossRoom_MinY { get { return bossRoom_MinY; } }
        public int BossRoom_MaxY { get { return bossRoom_MaxY; } }
        /// <summary>
        /// A lerp at 0.5 is the midpoint, and the int cast truncates it; for example, 100 and 301
        /// give 200.5, which becomes 200.
        /// </summary>
        public int BossRoom_CenterX { get { return (int)MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.5f); } }
        public int BossRoom_CenterY { get { return (int)MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.5f); } }
        /// <summary>
        /// This is max minus min with no ordering check, so swapped bounds give a negative width.
        /// </summary>
        public int BossRoom_Width { get { return BossRoom_MaxX - BossRoom_MinX; } }
        public int BossRoom_Height { get { return BossRoom_MaxY - BossRoom_MinY; } }

        /// <summary>
        /// Stores the bounds as given and does not check that min is at most max.
        /// </summary>
        public virtual void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY) {
            bossRoom_MinX = minX;
            bossRoom_MaxX = maxX;
            bossRoom_MinY = minY;
            bossRoom_MaxY = maxY;
        }

        /// <summary>
        /// The base death logic runs first, and the message is recorded only for kills by the
        /// player, naming the boss by its ToString().
        /// </summary>
        protected override void die(bool killedByPlayer = true) {
            base.die(killedByPlayer);
            if (killedByPlayer) {
                GALVEVIAMessageRecorder.Record_Exhibition(String.Format("Defeated {0}!", this.ToString()), true);
            }
        }

        //Particle effects

        public static void MakeParticle_LittleExplosion(int minX, int maxX, int minY, int maxY) {
            // The spawn point is random within the bounds padded by 64 on every side, and it gets
            // a random rotation of 0 to 359 degrees.
            MIRIZOParticleEngine.GetInstance().MakeParticle(new Vector2(Game1.RandomNumber.Next(minX - 64, maxX + 64), Game1.RandomNumber.Next(minY - 64, maxY + 64)), Vector2.Zero, 0, new Rectangle(0, 26, 26, 26), null, Color.White, 255, 0, MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)), 0, 4, 1, 32, 8);
        }
        public static void MakeParticle_BigExplosion(int minX, int maxX, int minY, int maxY, int launchDelay = -1) {
            // A negative delay, including the default of -1, is replaced by a random delay in the
            // range 0 to 99.
            if (launchDelay < 0) { launchDelay = Game1.RandomNumber.Next(0, 100); }
            MIRIZOParticleEngine.GetInstance().MakeParticle(new Vector2(Game1.RandomNumber.Next(minX, maxX), Game1.RandomNumber.Next(minY, maxY)), Vector2.Zero, 0, new Rectangle(0, 104, 52, 52), null, Color.White, 255, 0, 0, 0, 4, 1, 24, 4,
                true, launchDelay);
        }
        /// <summary>
        /// This overload places the explosion exactly at center instead of at a random point in a
        /// box.
        /// </summary>
        public static void MakeParticle_BigExplosion(Vector2 center, int launchDelay = -1) {
            if (launchDelay < 0) { launchDelay = Game1.RandomNumber.Next(0, 100); }
            MIRIZOParticleEngine.GetInstance().MakeParticle(center, Vector2.Zero, 0, new Rectangle(0, 104, 52, 52), null, Color.White, 255, 0, 0, 0, 4, 1, 24, 4,
                true, launchDelay);
        }
        public static void MakeParticle_FinalExplosion(Vector2 center, bool flashScreen = false, int positionVariance = 256, bool makeTrails = true, float rotationRad = 0, bool playSFX = true, bool ignoreOverrideGravity = false) {
            // Endless mode turns off both the rumble and the screen flash.
            if (GameState_Playing.IsEndlessMode) { flashScreen = false; }

            if (flashScreen) {
                MIRIZORumbleEngine.RumbleAllPlayers(400, 0.9f, new Vector2(0.9f, 0.9f)); }
            MIRIZOParticleEngine.GetInstance().MakeParticle(center, Vector2.Zero, 0, new Rectangle(0, 104, 52, 52), null, Color.White, 255, 0, 0, 0, 6, 1, 24, 4);
            Vector2 temp = Vector2.Zero;
            // Ten big explosions are placed at random angles around center, at distances from 0.25
            // to 1.4 times positionVariance; with the default 256 that is 64 up to 358. Their
            // launch delays step by 32, from 0 to 288.
            for (int i = 0; i < 10; i++) {
                temp = new Vector2(0, -Game1.RandomNumber.Next((int)(positionVariance * 0.25f), (int)(positionVariance * 1.4f)));
                MIRIZOParticleEngine.GetInstance().MakeParticle(center + Vector2.Transform(temp, Matrix.CreateRotationZ(MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)))), Vector2.Zero, 0, new Rectangle(0, 104, 52, 52), null, Color.White, 255, 0, 0, 0, 6, 1, 24, 4,
                    true, i * 32);
            }
            // Sixteen small explosions use distances from 0.25 to 1.25 times positionVariance (64
            // to 319 with the default), and their delays step by 30, from 0 to 450.
            for (int i = 0; i < 16; i++) {
                temp = new Vector2(0, -Game1.RandomNumber.Next((int)(positionVariance * 0.25f), (int)(positionVariance * 1.25f)));
                MIRIZOParticleEngine.GetInstance().MakeParticle(center + Vector2.Transform(temp, Matrix.CreateRotationZ(MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)))), Vector2.Zero, 0, new Rectangle(0, 26, 26, 26), null, Color.White, 255, 0, MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)), 0, 4, 1, 48, 8,
                    true, i * 30);
            }

            // Four trails are made, each with a direction from a different argument range and
            // rotated by rotationRad. Each starts offset from center along its direction, scaled
            // by a quarter of positionVariance.
            if (makeTrails) {
                temp = Vector2.Transform(MIRIZOUtility.GetRandomVector2(30, 75), Matrix.CreateRotationZ(rotationRad));
                MIRIZOParticleEngine.GetInstance().Make_ExplosionTrail(center + temp * positionVariance * 0.25f, temp, false, ignoreOverrideGravity);
                temp = Vector2.Transform(MIRIZOUtility.GetRandomVector2(5, 30), Matrix.CreateRotationZ(rotationRad));
                MIRIZOParticleEngine.GetInstance().Make_ExplosionTrail(center + temp * positionVariance * 0.25f, temp, false, ignoreOverrideGravity);
                temp = Vector2.Transform(MIRIZOUtility.GetRandomVector2(-30, -5), Matrix.CreateRotationZ(rotationRad));
                MIRIZOParticleEngine.GetInstance().Make_ExplosionTrail(center + temp * positionVariance * 0.25f, temp, false, ignoreOverrideGravity);
                temp = Vector2.Transform(MIRIZOUtility.GetRandomVector2(-75, -30), Matrix.CreateRotationZ(rotationRad));
                MIRIZOParticleEngine.GetInstance().Make_ExplosionTrail(center + temp * positionVariance * 0.25f, temp, false, ignoreOverrideGravity);
            }
            
            if (playSFX) {
                MIRIZOAudioEngine.PlayCommonSound_ExplosionLarge(center);
            }
            if (flashScreen) {
                GameState_Playing.GetInstance().FlashScreen();
            }
            // The camera shakes whatever the flags are set to.
            GameState_Playing.Camera.Shake(150, 0.95f);
        }

        /// <summary>
        /// Per-instance timers in milliseconds, used by makeParticles_RandomExplosions.
        /// </summary>
        float randomExplosionTimer = 0;
        float randomExplosionAudioTimer = 0;

        /// <summary>
        /// Any bound at or below -9999, including the default, falls back to this entity's own
        /// MinX, MaxX, MinY or MaxY.
        /// </summary>
        protected void makeParticles_RandomExplosions(float elapsedTimeMilliseconds, int minX = -9999, int maxX = -9999, int minY = -9999, int maxY = -9999, string sfxName = "Explosion Small") {
            if (minX <= -9999) { minX = (int)MinX; }
            if (maxX <= -9999) { maxX = (int)MaxX; }
            if (minY <= -9999) { minY = (int)MinY; }
            if (maxY <= -9999) { maxY = (int)MaxY; }
            int switch_;

            randomExplosionTimer += elapsedTimeMilliseconds;
            // The timer resets to 0 rather than subtracting 41, so any overshoot is lost. At about
            // 16.7 ms per frame, a burst happens every third frame, which is about every 50 ms.
            if (randomExplosionTimer >= 41) {
                randomExplosionTimer = 0;
                MakeParticle_LittleExplosion(minX, maxX, minY, maxY);
                if (MIRIZOUtility.GetRandomBool(10)) {
                    MakeParticle_BigExplosion(minX, maxX, minY, maxY);
                }
                // A null or empty sfxName skips the sound entirely.
                if (!String.IsNullOrEmpty(sfxName) && MIRIZOUtility.GetRandomBool(60)) {
                    // The integer from 60 to 94 is scaled to a factor from 0.60 to 0.94 for the
                    // sound call.
                    switch_ = Game1.RandomNumber.Next(60, 95);
                    MIRIZOAudioEngine.PlaySound(sfxName, (Vector2?)this.Center, switch_ * 0.01f, -99, false);
                }
            }

            randomExplosionAudioTimer += elapsedTimeMilliseconds;
            if (randomExplosionAudioTimer >= 125) {
                randomExplosionAudioTimer = 0;

            }

        }


        /// <summary>
        /// Does nothing in challenge or endless mode; otherwise it calls WasAbsorbed on every
        /// active EnemyBullet found.
        /// </summary>
        public static void DismissEnemyBullets() {
            if (GameState_Playing.IsChallengeMode || GameState_Playing.IsEndlessMode) {
                return;
            }
            var temp = MIRIZOEntityEngine.FindAllActive<EnemyBullet>();
            foreach (EnemyBullet enemyBullet in temp) {
                enemyBullet.WasAbsorbed();
            }
        }

    }
}
