/*
 * Builds the versus-mode player: after base.loadContent runs, weaponEngine is set around a
 * VersusWeapon_KatanaPistols and dodgeEngine around a Dodge_Classic, both bound to this player.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II.VersusMode {
    public class VersusPlayer : Player {
        public VersusPlayer() {
        }
        protected override void loadContent() {
            base.loadContent();
            VersusWeapon_KatanaPistols vsWeaponKP = new VersusWeapon_KatanaPistols();
            this.weaponEngine = new SpecialWeaponEngine(vsWeaponKP, this);
            Dodge_Classic vsDodgeClassic = new Dodge_Classic();
            this.dodgeEngine = new SpecialDodgeEngine(vsDodgeClassic, this);
        }
    }
}
