/*
 * A 128 by 128 entity that ignores all collisions, is made unreflectable on each Initialize and is
 * removed through KillMe.
 */
namespace Bleed_II {
    public class WE_LaserBlocker : WorldEntity {

        public WE_LaserBlocker() : base() {
            this.Width = 128;
            this.Height = 128;
            this.ignoreAllCollisions = true;
        }

        public override void Initialize() {
            this.ReflectType = ReflectType.Unreflectable;
            base.Initialize();
        }

        public void KillMe() {
            this.alive = false;
        }

    }
}
