using System.Drawing.Imaging;
using Rentanix.GameSDK.Base;
using Rentanix.GameSDK.Direct3D;

namespace Rentanix.GameSDK.GSystem
{
    /// <summary>
    /// データロード用シーン用プロトコル
    /// </summary>
    /// <remarks>
    /// ロード通知UIは派生クラス側で実装する必要があります。
    /// </remarks>
    public abstract class LoaderScene : DXResource
    {
        /// <summary>
        /// ロード開始
        /// </summary>
        public abstract void StartLoad();
        /// <summary>
        /// 読み込みを行います。
        /// </summary>
        /// <param name="loaded">
        /// この関数を読んだタイミングで、リソースの読み込みが完了していればtrue。
        /// falseの場合は、ローダーシーンが最大のデータを先に読み込むため、
        /// 随時読み込みを継続してください。
        /// </param>
        public abstract bool Internal(bool loaded);
        /// <summary>
        /// 描画処理
        /// </summary>
        public abstract void Draw();
        /// <summary>
        /// ロード終了
        /// </summary>
        public abstract void EndLoad();
        /// <summary>
        /// (これを派生クラスで上書きした場合、必ずbase.Releaseで呼び出してください。)
        /// </summary>
        protected override void Release()
        {
        }
    }
}
