using Rentanix.GameSDK.Base;

namespace Rentanix.GameSDK.GSystem
{
    /// <summary>
    /// シーンは GSDK 上で動く生存領域です。<br />
    /// アニメーション、リソース管理、サウンド再生などは、そのシーンの
    /// ために動作するように設定できます。
    /// </summary>
    public abstract class Scene : DXResource
    {
        /// <summary>
        /// シーン初期化時に呼び出されます
        /// </summary>
        public abstract void Initialize();

        protected override void Release()
        {
        }

        /// <summary>
        /// 内部状態更新
        /// </summary>
        public abstract void Internal();

        /// <summary>
        /// 画面を描画するルーチン
        /// </summary>
        public abstract void Draw();
    }
}
