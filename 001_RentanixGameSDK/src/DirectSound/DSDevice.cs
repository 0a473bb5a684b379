using System.Windows.Forms;
using Microsoft.DirectX.DirectSound;
using Rentanix.GameSDK.Base;

namespace Rentanix.GameSDK.DirectSound
{
	/// <summary>
	/// ゲームウィンドウの DirectSound デバイスです。読み込まれたサウンドはこのデバイスと一緒に解放されます。
	/// </summary>
	public class DSDevice : DXResource
	{
		private Device device;

		public DSDevice(Control owner)
		{
			device = new Device();
			device.SetCooperativeLevel(owner, CooperativeLevel.Priority);
		}

		public Device Device
		{
			get { return device; }
		}

		protected override void Release()
		{
			if (device != null)
			{
				device.Dispose();
				device = null;
			}
		}
	}
}
