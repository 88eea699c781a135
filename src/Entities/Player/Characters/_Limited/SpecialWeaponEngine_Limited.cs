/*
 * Declares a class with no fields and no behaviour beyond a parameterless constructor whose body
 * is empty.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Steamworks;

namespace Bleed_II.Entities.Player.Characters._Limited
{
    class SpecialWeaponEngine_Limited
    {
        public SpecialWeaponEngine_Limited()
        {
        }
    }
}
