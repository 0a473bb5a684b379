/*
 * Debug output of the SDK. Nothing is printed until OpenConsole is called; then Write and
 * WriteLine go to the process's console.
 */
using System;
using System.IO;

namespace Rentanix.GameSDK.Base
{
	/// <summary>
	/// デバッグ出力用のコンソールです。
	/// </summary>
	public static class Debug
	{
		private static TextWriter console;

		/// <summary>
		/// コンソールを開きます。
		/// </summary>
		public static void OpenConsole()
		{
			console = Console.Out;
		}

		public static void Write(string text)
		{
			if (console != null) console.Write(text);
		}

		public static void WriteLine(string text)
		{
			if (console != null) console.WriteLine(text);
		}
	}
}
