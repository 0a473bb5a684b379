/*
 * Base class for DirectInput device wrappers: a subclass creates and configures the device, and
 * its Update reads input through GetBufferedData.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.DirectInput;
using System.Windows.Forms;
using Rentanix.GameSDK.Base;

namespace Rentanix.GameSDK.DirectInput
{
    /// <summary>
    /// 全ての入力デバイスの基底クラス
    /// </summary>
    abstract class DIDeviceBase : DXResource
    {
        #region Device
        /// <summary>
        /// 入力デバイス
        /// </summary>
        /// <remarks>
        /// 派生クラスで任意のデバイスクラスを作成し、生成する
        /// </remarks>
        protected Device device;
        /// <summary>
        /// Device プロパティのアクセサ
        /// </summary>
        public Device Device
        {
            get
            {
                return device;
            }
        }
        #endregion

        #region 基底クラスメソッド
        /// <summary>
        /// 入力情報のチェックの好意を実装する
        /// </summary>
        public abstract void Update();
        /// <summary>
        /// FIFOバッファのデータをデバイスから取得する
        /// </summary>
        /// <returns>入力がある場合はBufferedDataCollection。なければnull</returns>
        protected BufferedDataCollection GetBufferedData()
        {
            try
            {
                // Polls the device and drains its buffered events. If DirectInput throws, it
                // acquires the device and retries once, and it returns null if the retry also
                // fails, so callers treat null as no input this frame.
                this.device.Poll();
                return this.device.GetBufferedData();
            }
            catch (DirectXException)
            {
                try
                {
                    this.device.Acquire();
                    this.device.Poll();
                    return this.device.GetBufferedData();
                }
                catch (DirectXException)
                {
                    return null;
                }
            }
        }
        #endregion
    }
}
