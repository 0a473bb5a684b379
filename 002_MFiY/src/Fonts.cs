/*
 * Holds the shared text fonts as static fields, created when the class is first used: three
 * typefaces at several pixel sizes, all but the 64-pixel one with the boolean flag set.
 */
using GSDK = Rentanix.GameSDK.GSystem.GSDK;

using Rentanix.GameSDK.Direct3D;

namespace MFiY {
    static class Fonts {
        public static D3DFont Broadway64 = new D3DFont("Broadway", 64, false);
        public static D3DFont Broadway48 = new D3DFont("Broadway", 48, true);
        public static D3DFont Broadway70 = new D3DFont("Broadway", 70, true);
        public static D3DFont Broadway120 = new D3DFont("Broadway", 120, true);
        public static D3DFont Meiryo28 = new D3DFont("メイリオ", 28, true);
        public static D3DFont Impact28 = new D3DFont("Impact", 28, true);
    }
}
