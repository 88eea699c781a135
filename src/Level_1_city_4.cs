/*
 * Declares the state of one partial Level class: paired front and back background entities, left
 * and right door vertical offsets, a warship entity, a go sign, and three float timers starting at
 * zero.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II
{
    public partial class Level_1_city_4 : Level
    {
        BackgroundEntity be_podBGfront, be_podBGback;
        BackgroundEntity be_podMGfront, be_podMGback;

        float doorL_offsetY, doorR_offsetY;
        BE_1_CityWarship_Assault be_warship;
        WE_GoSign goSign;
        float fxTimer = 0, tutorialTimer=0;
        float rumbleTimer=0;
    }
}
