/*
 * Fallback scene that only draws a white notice at the top-left saying no start scene has been
 * set; Draw uses the font that Initialize creates, so Initialize must run first, and Release frees
 * the font.
 */
using Rentanix.GameSDK.Base;
using Rentanix.GameSDK.Direct3D;
using Rentanix.GameSDK.GSystem;
using Rentanix.GameSDK.Util;

namespace Rentanix.GameSDK.GSystem.Scenes
{
    class EmptyScene : Scene
    {
        D3DFont font;

        public override void Initialize()
        {
            font = GSDK.D3D.CreateFont("ＭＳ ゴシック", 24, false);
        }

        public override void Draw()
        {
            font.DrawText(
                System.Drawing.Point.Empty,
                "スタートシーンが設定されていません。\n最初のシーンを設定してください。",
                (int)Argb.White);
        }

        public override void Internal()
        {
        }

        protected override void Release()
        {
            font.Dispose();
        }
    }
}
