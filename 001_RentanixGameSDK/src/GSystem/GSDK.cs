/*
 * Runs a game: Configure shows the settings dialog with the settings saved in GSDK.INI, and Run
 * opens the game window with Direct3D, input and sound, then drives the scenes frame by frame until
 * ExitGame is called or the window is closed.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Rentanix.GameSDK.Base;
using Rentanix.GameSDK.Direct3D;
using Rentanix.GameSDK.DirectInput;
using Rentanix.GameSDK.DirectSound;
using Rentanix.GameSDK.GSystem.Scenes;
using Rentanix.GameSDK.GSystem.Settings;
using Rentanix.GameSDK.Util;

namespace Rentanix.GameSDK.GSystem
{
	/// <summary>
	/// ゲームを動かすクラスです。
	/// </summary>
	public static class GSDK
	{
		private const string IniName = "GSDK.INI";

		private static D3DDevice d3d;
		private static DIInput dinput;
		private static DSDevice dsound;
		private static SceneController sceneController;
		private static volatile bool exiting;

		public static D3DDevice D3D
		{
			get { return d3d; }
		}
		public static DIInput DInput
		{
			get { return dinput; }
		}
		public static DSDevice DSound
		{
			get { return dsound; }
		}
		public static SceneController SceneController
		{
			get { return sceneController; }
		}

		/// <summary>
		/// 保存された設定を読み込んで設定画面を表示し、開始 (Yes) または保存 (No) なら設定を保存します。
		/// </summary>
		public static DialogResult Configure(GSDKConfig cfg)
		{
			SaveDataDirectory saveData = new SaveDataDirectory(Application.CompanyName, Application.ProductName);
			using (StreamReader reader = OpenText(saveData.OpenFile(IniName)))
			{
				string line;
				while (reader != null && (line = reader.ReadLine()) != null)
				{
					string[] kv = line.Split(new char[] { '=' }, 2);
					if (kv[0] == "Entries")
						cfg.KeyConfig.Entries = Array.ConvertAll(kv[1].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries), int.Parse);
					else if (kv[0].StartsWith("Option"))
						cfg.Options[int.Parse(kv[0].Substring(6))].Value = bool.Parse(kv[1]);
				}
			}

			DialogResult result;
			using (ConfigForm form = new ConfigForm(cfg))
			{
				if (cfg.ConfigIcon != null) form.Icon = cfg.ConfigIcon;
				result = form.ShowDialog();
			}
			if (result != DialogResult.Yes && result != DialogResult.No) return result;

			using (StreamWriter writer = new StreamWriter(saveData.CreateFile(IniName)))
			{
				writer.WriteLine("Entries=" + string.Join(",", cfg.KeyConfig.Entries));
				for (int i = 0; i < cfg.Options.Length; i++)
				{
					if (cfg.Options[i].Description != null)
						writer.WriteLine("Option" + i + "=" + cfg.Options[i].Value);
				}
			}
			return result;
		}

		private static StreamReader OpenText(Stream stream)
		{
			return stream == null ? null : new StreamReader(stream);
		}

		/// <summary>
		/// ゲームを開始し、終了するまで戻りません。
		/// </summary>
		public static void Run(GSDKConfig cfg)
		{
			exiting = false;
			GameForm form = new GameForm(cfg.GameTitle, cfg.ScreenSize);
			if (cfg.MainIcon != null) form.Icon = cfg.MainIcon;
			form.Show();

			d3d = new D3DDevice(form, cfg.ScreenSize, cfg.Options[0].Value, !cfg.Options[1].Value, cfg.Options[2].Value);
			d3d.ShowCurrentFPS = cfg.Options[3].Value;
			form.Direct3DDevice = d3d;
			dinput = new DIInput(form, cfg.KeyConfig, cfg.Options[4].Value);
			dsound = new DSDevice(form);
			sceneController = new SceneController(cfg.StartScene ?? new EmptyScene());

			bool keepRate = cfg.Options[5].Value && cfg.FPS > 0;
			double nextFrame = PCTimer.GetTimeDouble();
			while (!exiting && form.Created)
			{
				Application.DoEvents();
				if (exiting || !form.Created) break;
				dinput.Update();
				sceneController.Update();
				d3d.Render(sceneController.Draw);
				if (keepRate)
				{
					nextFrame += 1000.0 / cfg.FPS;
					while (PCTimer.GetTimeDouble() < nextFrame) Thread.Sleep(1);
				}
			}

			sceneController.Dispose();
			dsound.Dispose();
			dinput.Dispose();
			d3d.Dispose();
			D3DFont.UnloadAllLoadedFonts();
			form.Dispose();
		}

		/// <summary>
		/// ゲームを終了します。Run は現在のフレームの後に戻ります。
		/// </summary>
		public static void ExitGame()
		{
			exiting = true;
		}
	}
}
