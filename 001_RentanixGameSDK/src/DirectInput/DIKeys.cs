namespace Rentanix.GameSDK.DirectInput
{
	/// <summary>
	/// DirectInput のキーボードのスキャンコード
	/// </summary>
	public enum DIKeys
	{
		Escape = 0x01,
		D1 = 0x02, D2, D3, D4, D5, D6, D7, D8, D9, D0, Minus, Equals, Back, Tab,
		Q = 0x10, W, E, R, T, Y, U, I, O, P, LeftBracket, RightBracket, Return, LeftControl,
		A = 0x1E, S, D, F, G, H, J, K, L, SemiColon, Apostrophe, Grave, LeftShift, BackSlash,
		Z = 0x2C, X, C, V, B, N, M, Comma, Period, Slash, RightShift, NumPadStar, LeftAlt, Space, CapsLock,
		F1 = 0x3B, F2, F3, F4, F5, F6, F7, F8, F9, F10, NumLock, Scroll,
		NumPad7 = 0x47, NumPad8, NumPad9, NumPadMinus, NumPad4, NumPad5, NumPad6, NumPadPlus,
		NumPad1 = 0x4F, NumPad2, NumPad3, NumPad0, NumPadPeriod,
		F11 = 0x57, F12,
		Kana = 0x70, Convert = 0x79, NoConvert = 0x7B, Yen = 0x7D,
		Circumflex = 0x90, At, Colon, Underline, Kanji,
		NumPadEnter = 0x9C, RightControl, NumPadSlash = 0xB5, SysRq = 0xB7, RightAlt,
		Pause = 0xC5, Home = 0xC7, UpArrow, PageUp, LeftArrow = 0xCB, RightArrow = 0xCD,
		End = 0xCF, DownArrow, PageDown, Insert, Delete,
		LeftWindows = 0xDB, RightWindows, Apps
	}
}
