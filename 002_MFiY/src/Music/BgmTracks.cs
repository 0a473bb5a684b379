/*
 * Eight background music tracks are loaded once as shared static DSMusic fields when the class is
 * first used. The second argument matches the number in each file name, SummerWind passes 0, and
 * Win omits it.
 */
using Rentanix.GameSDK.DirectSound;

namespace MFiY.Music
{
    static class BgmTracks
    {
        public static DSMusic Forest = new DSMusic("Music/forest_174006.ogg", 174006);
        public static DSMusic Milkyway = new DSMusic("Music/milkyway_3107866.ogg", 3107866);
        public static DSMusic Hotpink = new DSMusic("Music/OrientalHotpink_1412054.ogg", 1412054);
        public static DSMusic Stg03 = new DSMusic("Music/stg03_1063270.ogg", 1063270);
        public static DSMusic SummerWind = new DSMusic("Music/summerwind.ogg", 0);
        public static DSMusic Dragon = new DSMusic("Music/vsDragon_576389.ogg", 576389);
        public static DSMusic Win = new DSMusic("Music/win.ogg");
        public static DSMusic Wing = new DSMusic("Music/wing_2261723.ogg", 2261723);
    }
}
