/*
 * Draws the Direct3D fade filter in its current Color each frame; FadeTo, inherited from
 * DrawableTask, can animate its alpha.
 */
using Rentanix.GameSDK.Direct3D;
using Rentanix.GameSDK.GSystem;

namespace Rentanix.GameSDK.TaskSystem.Library
{
    /// <summary>
    /// 指定した色合いでフィルターをかけるクラス
    /// </summary>
    public class ColorFilter : DrawableTask
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ColorFilter(Argb color)
        {
            this.Color = color;
        }

        /// <summary>
        /// (返す動作です)
        /// </summary>
        public override void Draw()
        {
            // Fully transparent, so the draw call is skipped.
            if (this.Alpha == 0)
            {
                return;
            }
            GSDK.D3D.DrawFadeFilter((int)this.Color);
        }
    }
}
