/*
 * The game's buttons. Each KeyConfig entry maps a device code (bits 0-15) to a game button (bits
 * 16-23); a game button is down while any device code mapped to it is down.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Rentanix.GameSDK.Base;
using Rentanix.GameSDK.GSystem.Settings;

namespace Rentanix.GameSDK.DirectInput
{
	/// <summary>
	/// キーコンフィグを通したゲームのボタンの状態
	/// </summary>
	public class DIInput : DXResource
	{
		private DIDevice device;
		private List<int> entries;
		private ButtonState[] buttons = new ButtonState[256];

		public DIInput(Form parent, KeyConfig keyConfig, bool multiThread)
		{
			device = new DIDevice(parent, 16, multiThread);
			entries = new List<int>(keyConfig.Entries);
		}

		/// <summary>
		/// ゲームのボタン番号ごとの状態
		/// </summary>
		public ButtonState[] ButtonsState
		{
			get { return buttons; }
		}

		/// <summary>
		/// デバイスの状態
		/// </summary>
		public DIInputStatus DeviceState
		{
			get { return device.CurrentStatus; }
		}

		public void Update()
		{
			device.Update();
			DIInputStatus status = device.CurrentStatus;
			for (int i = 0; i < buttons.Length; i++)
			{
				buttons[i].prev = buttons[i].cur;
				buttons[i].cur = false;
			}
			foreach (int entry in entries)
			{
				int code = entry & 0xffff;
				ButtonState[] source = (code < 256) ? status.Keyboard.Buttons
					: ((code >> 8) < status.Joysticks.Length) ? status.Joysticks[code >> 8].Buttons : null;
				if (source != null && (code & 0xff) < source.Length)
				{
					buttons[(entry >> 16) & 0xff].cur |= source[code & 0xff].cur;
				}
			}
		}

		protected override void Release()
		{
			device.Dispose();
		}
	}
}
