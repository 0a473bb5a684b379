/*
 * Owns the input status and the devices that write it: the keyboard, the mouse and one joystick
 * per attached game controller. Update clears the InkeyBuffer and updates every device.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.DirectX.DirectInput;
using Rentanix.GameSDK.Base;

namespace Rentanix.GameSDK.DirectInput
{
	/// <summary>
	/// 入力デバイスをまとめて扱うクラス
	/// </summary>
	public class DIDevice : DXResource
	{
		private DIInputStatus status;
		private List<DIDeviceBase> devices = new List<DIDeviceBase>();

		/// <param name="parent">入力を受けるフォーム</param>
		/// <param name="joysticks">ジョイスティックの枠の数</param>
		/// <param name="multiThread">ジョイスティックを別スレッドでポーリングする</param>
		public DIDevice(Form parent, int joysticks, bool multiThread)
		{
			status = new DIInputStatus(joysticks);
			devices.Add(new DIDeviceKeyboard(parent, status));
			devices.Add(new DIDeviceMouse(parent, status));
			foreach (DeviceInstance instance in Manager.GetDevices(DeviceClass.GameControl, EnumDevicesFlags.AttachedOnly))
			{
				devices.Add(new DIDeviceJoystick(parent, status, instance.InstanceGuid, multiThread));
			}
		}

		public DIInputStatus CurrentStatus
		{
			get { return status; }
		}

		public void Update()
		{
			status.InkeyBuffer.Clear();
			foreach (DIDeviceBase device in devices)
			{
				device.Update();
			}
		}

		protected override void Release()
		{
			foreach (DIDeviceBase device in devices)
			{
				device.Dispose();
			}
		}
	}
}
