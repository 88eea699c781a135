/*
 * Holds only the state fields of a partial Level subclass: background pod and warship entities, a
 * boss-room blocking volume, tutorial and rumble timers, and the cinematic, sign and
 * player-cinematic entities.
 */
using Microsoft.Xna.Framework;

namespace Bleed_II
{
    public partial class Level_1_city_3 : Level
    {
        BackgroundEntity be_podsSlowBG;
        BackgroundEntity be_podsFastBG;
        BackgroundEntity be_podsSlowMG;
        BackgroundEntity be_podsFastMG;
        BE_1_CityWarship_Assault be_warship;

        BlockingVolume bv_bossRoom;

        float tutorial2Timer;
        float tutorial3Timer;
        float tutorial4Timer;

        WE_1_OpeningDoor cine_openingDoor;
        WE_1_PhoneGuy cine_phoneGuy;
        WE_GoSign goSign;

        PlayerCinematic cine_playerOne;
        PlayerCinematic cine_playerTwo;

        float rumbleTimer;
    }
}
