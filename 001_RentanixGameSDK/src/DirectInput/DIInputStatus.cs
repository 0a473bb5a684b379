/*
 * The input state that the devices write each update: per button the state at this update (cur)
 * and at the previous one (prev), the axes, and the codes of the buttons pushed since the previous
 * update (InkeyBuffer: a keyboard scan code below 256, else (joystick slot << 8) | button).
 */
using System.Collections.Generic;

namespace Rentanix.GameSDK.DirectInput
{
	/// <summary>
	/// ボタンひとつの状態
	/// </summary>
	public struct ButtonState
	{
		public bool prev;
		public bool cur;

		/// <summary>
		/// 今回押された（前回は離されていた）
		/// </summary>
		public bool Pushed
		{
			get { return cur && !prev; }
		}
		/// <summary>
		/// 押されている
		/// </summary>
		public bool Pressed
		{
			get { return cur; }
		}
	}

	/// <summary>
	/// キーボードの状態（スキャンコード順）
	/// </summary>
	public class KeyboardStatus
	{
		public ButtonState[] Buttons = new ButtonState[256];

		public ButtonState this[DIKeys key]
		{
			get { return Buttons[(int)key]; }
		}
	}

	/// <summary>
	/// マウスの状態
	/// </summary>
	public class MouseStatus
	{
		public int[] Axes = new int[5];
		public ButtonState[] Buttons = new ButtonState[8];
	}

	/// <summary>
	/// ジョイスティックの状態（ボタンは方向4つの後にボタン60個）
	/// </summary>
	public class JoystickStatus
	{
		public int[] Axes = new int[12];
		public ButtonState[] Buttons = new ButtonState[64];
	}

	/// <summary>
	/// 全ての入力デバイスの状態
	/// </summary>
	public class DIInputStatus
	{
		public KeyboardStatus Keyboard = new KeyboardStatus();
		public MouseStatus Mouse = new MouseStatus();
		public JoystickStatus[] Joysticks;
		public List<int> InkeyBuffer = new List<int>();

		public DIInputStatus(int joysticks)
		{
			Joysticks = new JoystickStatus[joysticks];
			for (int i = 0; i < joysticks; i++) Joysticks[i] = new JoystickStatus();
		}
	}
}
