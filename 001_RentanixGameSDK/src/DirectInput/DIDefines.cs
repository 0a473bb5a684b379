using System;

namespace Rentanix.GameSDK.DirectInput
{
	/// <summary>
	/// 入力デバイスのコードに関する定義
	/// </summary>
	public static class DIDefines
	{
		private static readonly string[] JoystickDirections = { "Up", "Down", "Left", "Right" };

		/// <summary>
		/// 設定画面に表示するコードの名前を返します。名前のないコードは "え？" です。
		/// </summary>
		/// <param name="code">キーボードのスキャンコード、または (ジョイスティック番号 &lt;&lt; 8) | ボタン番号</param>
		/// <param name="showUnnamedCode">保存済みの設定から読んだコードの場合 true: 名前のないコードは番号で表示します</param>
		public static string GetKeyName(int code, bool showUnnamedCode)
		{
			string name = null;
			if (code < 256)
			{
				name = Enum.GetName(typeof(DIKeys), code);
			}
			else if ((code & 0xff) < 64)
			{
				int button = code & 0xff;
				name = "Joy" + (code >> 8) + " " + (button < 4 ? JoystickDirections[button] : "Button" + (button - 3));
			}
			if (name != null) return name;
			return showUnnamedCode ? "0x" + code.ToString("X4") : "え？";
		}
	}
}
