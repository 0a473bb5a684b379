/*
 * Reads the keyboard through DirectInput, non-exclusively and also while the form is in the
 * background, into the status's Keyboard by scan code, and adds each pushed key's code to the
 * status's InkeyBuffer.
 */
using System.Windows.Forms;
using Microsoft.DirectX.DirectInput;

namespace Rentanix.GameSDK.DirectInput
{
	class DIDeviceKeyboard : DIDeviceBase
	{
		DIInputStatus status;

		public DIDeviceKeyboard(Form parent, DIInputStatus status)
		{
			this.device = new Device(SystemGuid.Keyboard);
			this.device.SetCooperativeLevel(parent, CooperativeLevelFlags.NonExclusive
				| CooperativeLevelFlags.Background);
			this.device.Properties.BufferSize = 256;
			this.device.SetDataFormat(DeviceDataFormat.Keyboard);
			this.status = status;
		}

		public override void Update()
		{
			ButtonState[] keys = status.Keyboard.Buttons;
			for (int i = 0; i < keys.Length; i++)
			{
				keys[i].prev = keys[i].cur;
			}
			BufferedDataCollection bdc = this.GetBufferedData();
			if (bdc == null) return;
			foreach (BufferedData bd in bdc)
			{
				keys[bd.Offset].cur = (bd.Data & 0x80) != 0;
				if (keys[bd.Offset].cur) status.InkeyBuffer.Add(bd.Offset);
			}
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
