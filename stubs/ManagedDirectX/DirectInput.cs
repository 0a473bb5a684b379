// Stand-in for Managed DirectX 1.1 (Microsoft.DirectX.DirectInput), for running the game under Mono/Xvfb.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Microsoft.DirectX.DirectInput
{
	public static class SystemGuid
	{
		public static readonly Guid Keyboard = new Guid("6F1D2B61-D5A0-11CF-BFC7-444553540000");
		public static readonly Guid Mouse = new Guid("6F1D2B60-D5A0-11CF-BFC7-444553540000");
	}

	[Flags] public enum CooperativeLevelFlags { Exclusive = 1, NonExclusive = 2, Foreground = 4, Background = 8 }
	public enum DeviceDataFormat { Keyboard, Mouse, Joystick }
	public enum DeviceClass { All = 0, Device = 1, Pointer = 2, Keyboard = 3, GameControl = 4 }
	public enum EnumDevicesFlags { AllDevices = 0, AttachedOnly = 1 }
	public enum ParameterHow { Device = 0, ByOffset = 1, ById = 2 }
	[Flags] public enum DeviceObjectTypeFlags { Axis = 3 }
	public enum JoystickOffset { X = 0, Y = 4, Z = 8, Rx = 12, Ry = 16, Rz = 20, Slider0 = 24, Slider1 = 28, POV0 = 32, POV1 = 36, POV2 = 40, POV3 = 44, Buttons0 = 48 }
	public enum MouseOffset { X = 0, Y = 4, Z = 8, Button0 = 12, Button1, Button2, Button3, Button4, Button5, Button6, Button7 }

	/// <summary>DirectInput keyboard scan codes (DIK values).</summary>
	public enum Key
	{
		Escape = 0x01, D1, D2, D3, D4, D5, D6, D7, D8, D9, D0, Minus, Equals, Back, Tab,
		Q, W, E, R, T, Y, U, I, O, P, LeftBracket, RightBracket, Return, LeftControl,
		A, S, D, F, G, H, J, K, L, SemiColon, Apostrophe, Grave, LeftShift, BackSlash,
		Z, X, C, V, B, N, M, Comma, Period, Slash, RightShift, Multiply, LeftAlt, Space, Capital,
		F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, Numlock, Scroll,
		NumPad7, NumPad8, NumPad9, Subtract, NumPad4, NumPad5, NumPad6, Add, NumPad1, NumPad2, NumPad3, NumPad0, Decimal,
		F11 = 0x57, F12 = 0x58, NumPadEnter = 0x9C, RightControl = 0x9D, Divide = 0xB5, RightAlt = 0xB8, Pause = 0xC5,
		Home = 0xC7, UpArrow = 0xC8, PageUp = 0xC9, LeftArrow = 0xCB, RightArrow = 0xCD, End = 0xCF,
		DownArrow = 0xD0, PageDown = 0xD1, Insert = 0xD2, Delete = 0xD3, LeftWindows = 0xDB, RightWindows = 0xDC, Apps = 0xDD
	}

	public struct InputRange
	{
		public int Min, Max;

		public InputRange(int min, int max)
		{
			Min = min;
			Max = max;
		}
	}

	public struct DeviceObjectInstance
	{
		public int ObjectId;
	}

	public struct DeviceInstance
	{
		public Guid InstanceGuid;
	}

	public class DeviceList : List<DeviceInstance> { }

	public class BufferedData
	{
		public int Offset, Data;
	}

	public class BufferedDataCollection : List<BufferedData> { }

	public static class Manager
	{
		/// <summary>No game controller is attached here.</summary>
		public static DeviceList GetDevices(DeviceClass deviceClass, EnumDevicesFlags flags)
		{
			return new DeviceList();
		}
	}

	public class DeviceProperties
	{
		public int BufferSize, JoystickId;
		public bool AxisModeAbsolute;
		public string ProductName = "";

		/// <summary>
		/// This does nothing here, whereas DirectInput would set the value range that the given
		/// axis reports.
		/// </summary>
		public void SetRange(ParameterHow how, int obj, InputRange range) { }
	}

	/// <summary>
	/// The keyboard reports the key presses and releases that reach its window or any child of it,
	/// caught by an application message filter (Mono runs filters both in ShowDialog's loop and in
	/// DoEvents, before dialog keys are handled). The mouse and joysticks report nothing.
	/// </summary>
	public class Device : IDisposable, IMessageFilter
	{
		const int WM_KEYDOWN = 0x100, WM_KEYUP = 0x101, WM_SYSKEYDOWN = 0x104, WM_SYSKEYUP = 0x105;
		/// <summary>
		/// Windows keys with no entry in this map are never reported, while DirectInput reports
		/// every key by its scan code.
		/// </summary>
		static readonly Dictionary<Keys, Key> keyMap = CreateKeyMap();
		Guid guid;
		Control window;
		bool[] down = new bool[256];
		BufferedDataCollection buffer = new BufferedDataCollection();

		public DeviceProperties Properties { get; } = new DeviceProperties();
		/// <summary>
		/// This is always empty here, whereas a DirectInput device lists its buttons and axes.
		/// </summary>
		public DeviceObjectInstance[] Objects { get { return new DeviceObjectInstance[0]; } }

		public Device(Guid deviceGuid) { guid = deviceGuid; }

		/// <summary>
		/// The flags are ignored, so exclusive or background modes change nothing; keys are caught
		/// only as messages sent to this window or its children.
		/// </summary>
		public void SetCooperativeLevel(Control parent, CooperativeLevelFlags flags)
		{
			if (guid == SystemGuid.Keyboard && window == null)
				Application.AddMessageFilter(this);
			window = parent;
		}

		public void SetDataFormat(DeviceDataFormat format) { }
		/// <summary>
		/// These do nothing: the message filter buffers keys whether or not Acquire was called,
		/// while DirectInput gives data only for an acquired device.
		/// </summary>
		public void Acquire() { }
		public void Unacquire() { }
		public void Poll() { }

		/// <summary>The events since the previous read, or null if there are none.</summary>
		public BufferedDataCollection GetBufferedData()
		{
			lock (down)
			{
				if (buffer.Count == 0)
					return null;
				BufferedDataCollection result = buffer;
				buffer = new BufferedDataCollection();
				return result;
			}
		}

		public bool PreFilterMessage(ref Message m)
		{
			bool press = m.Msg == WM_KEYDOWN || m.Msg == WM_SYSKEYDOWN;
			if (!press && m.Msg != WM_KEYUP && m.Msg != WM_SYSKEYUP)
				return false;
			Control c = Control.FromHandle(m.HWnd);
			while (c != null && c != window)
				c = c.Parent;
			Key key;
			if (c == null || !keyMap.TryGetValue((Keys)(m.WParam.ToInt64() & 0xFFFF), out key))
				return false;
			lock (down)
			{
				// Auto-repeat sends more downs while held: only a change of state is reported.
				if (down[(int)key] != press && buffer.Count < Properties.BufferSize)
				{
					down[(int)key] = press;
					buffer.Add(new BufferedData { Offset = (int)key, Data = press ? 0x80 : 0 });
				}
			}
			return false;
		}

		public void Dispose()
		{
			if (window != null && guid == SystemGuid.Keyboard)
				Application.RemoveMessageFilter(this);
			window = null;
		}

		static Dictionary<Keys, Key> CreateKeyMap()
		{
			Dictionary<Keys, Key> map = new Dictionary<Keys, Key>
			{
				{ Keys.Escape, Key.Escape }, { Keys.Return, Key.Return }, { Keys.Space, Key.Space },
				{ Keys.Tab, Key.Tab }, { Keys.Back, Key.Back }, { Keys.Capital, Key.Capital },
				{ Keys.Up, Key.UpArrow }, { Keys.Down, Key.DownArrow }, { Keys.Left, Key.LeftArrow }, { Keys.Right, Key.RightArrow },
				{ Keys.Home, Key.Home }, { Keys.End, Key.End }, { Keys.PageUp, Key.PageUp }, { Keys.PageDown, Key.PageDown },
				{ Keys.Insert, Key.Insert }, { Keys.Delete, Key.Delete }, { Keys.Pause, Key.Pause },
				{ Keys.ShiftKey, Key.LeftShift }, { Keys.LShiftKey, Key.LeftShift }, { Keys.RShiftKey, Key.RightShift },
				{ Keys.ControlKey, Key.LeftControl }, { Keys.LControlKey, Key.LeftControl }, { Keys.RControlKey, Key.RightControl },
				{ Keys.Menu, Key.LeftAlt }, { Keys.LMenu, Key.LeftAlt }, { Keys.RMenu, Key.RightAlt },
				{ Keys.LWin, Key.LeftWindows }, { Keys.RWin, Key.RightWindows }, { Keys.Apps, Key.Apps },
				{ Keys.OemMinus, Key.Minus }, { Keys.Oemplus, Key.Equals }, { Keys.OemOpenBrackets, Key.LeftBracket },
				{ Keys.OemCloseBrackets, Key.RightBracket }, { Keys.OemSemicolon, Key.SemiColon }, { Keys.OemQuotes, Key.Apostrophe },
				{ Keys.Oemtilde, Key.Grave }, { Keys.OemPipe, Key.BackSlash }, { Keys.Oemcomma, Key.Comma },
				{ Keys.OemPeriod, Key.Period }, { Keys.OemQuestion, Key.Slash },
				{ Keys.Multiply, Key.Multiply }, { Keys.Subtract, Key.Subtract }, { Keys.Add, Key.Add },
				{ Keys.Decimal, Key.Decimal }, { Keys.Divide, Key.Divide }, { Keys.NumLock, Key.Numlock }, { Keys.Scroll, Key.Scroll },
			};
			// Letters, digits, numpad digits and F1-F12 share their names.
			for (Keys k = Keys.A; k <= Keys.Z; k++)
				map[k] = (Key)Enum.Parse(typeof(Key), k.ToString());
			for (int i = 0; i <= 9; i++)
			{
				map[Keys.D0 + i] = (Key)Enum.Parse(typeof(Key), "D" + i);
				map[Keys.NumPad0 + i] = (Key)Enum.Parse(typeof(Key), "NumPad" + i);
			}
			for (int i = 1; i <= 12; i++)
				map[Keys.F1 + i - 1] = (Key)Enum.Parse(typeof(Key), "F" + i);
			return map;
		}
	}
}
