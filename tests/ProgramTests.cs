/*
 * Starts the built program as a child process, mono MFiY.exe in a folder, drives its settings
 * dialog and game window through xdotool and X11 client messages, and checks what it prints. The
 * dialog test instead calls GSDK.Configure in this process on an STA thread, finds the ConfigForm
 * among the open forms and acts on it through Invoke and simulated input.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Rentanix.GameSDK.DirectInput;
using Rentanix.GameSDK.GSystem;
using Rentanix.GameSDK.GSystem.Settings;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The program run as a user runs it (mono MFiY.exe in a folder of its build output), and its
	/// settings dialog.
	/// </summary>
	public class ProgramTests
	{
		private static readonly string BuildOutput = AppDomain.CurrentDomain.BaseDirectory;

		/// <summary>
		/// Polls for about 30 seconds, 300 tries 100 ms apart; xdotool takes the name as a regular
		/// expression, and when several windows match, only the first id listed is returned.
		/// </summary>
		private static string WaitForWindow(string name)
		{
			for (int i = 0; i < 300; i++)
			{
				string id = GameSession.Xdotool("search --name \"" + name + "\"").Trim();
				if (id != "") return id.Split('\n')[0];
				Thread.Sleep(100);
			}
			throw new TimeoutException("no window " + name);
		}

		/// <summary>
		/// Runs mono MFiY.exe with the arguments in the folder, calls drive while it runs and
		/// returns what it printed once it has ended.
		/// </summary>
		private static string RunProgram(string folder, string args, Action drive)
		{
			var start = new ProcessStartInfo("mono", "MFiY.exe " + args)
			{
				WorkingDirectory = folder,
				UseShellExecute = false,
				RedirectStandardOutput = true
			};
			using (Process program = Process.Start(start))
			{
				// Reading stdout starts before drive, so the pipe keeps draining while drive runs;
				// Result then waits for the stream to end.
				var output = program.StandardOutput.ReadToEndAsync();
				drive();
				if (!program.WaitForExit(60000)) program.Kill();
				Assert.Equal(0, program.ExitCode);
				return output.Result;
			}
		}

		/// <summary>
		/// Clicks the settings dialog's Start button (the first button at its bottom left), waits for
		/// the game window and closes it.
		/// </summary>
		private static void StartAndCloseTheGame()
		{
			string dialog = WaitForWindow("Yukatama ");
			Thread.Sleep(1000);
			// xdotool prints "Window N", "Position: X,Y (screen: S)" and "Geometry: WxH"; split on
			// spaces, commas, x and newlines, the tokens are Window, N, Position:, X, Y, (screen:,
			// S), Geometry:, W, H, so tokens 3, 4 and 9 are x, y and height.
			string[] geometry = GameSession.Xdotool("getwindowgeometry " + dialog).Split(new[] { ' ', ',', 'x', '\n' }, StringSplitOptions.RemoveEmptyEntries);
			int x = int.Parse(geometry[3]), y = int.Parse(geometry[4]), height = int.Parse(geometry[9]);
			GameSession.Xdotool("mousemove " + (x + 60) + " " + (y + height - 28) + " click 1");
			string game = WaitForWindow("^Magical Festival in Yukatama$");
			Thread.Sleep(3000);
			CloseWindow(long.Parse(game));
		}

		/// <summary>
		/// Mirrors Xlib's XClientMessageEvent on a 64-bit system, with an IntPtr for each C long or
		/// pointer; Size 192 pads it to the XEvent union that XSendEvent reads, and data0 is the
		/// first long of the message data.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Size = 192)]
		private struct XClientMessageEvent
		{
			public int type;
			public IntPtr serial;
			public int send_event;
			public IntPtr display;
			public IntPtr window;
			public IntPtr message_type;
			public int format;
			public IntPtr data0;
		}

		[DllImport("libX11.so.6")]
		private static extern IntPtr XOpenDisplay(string name);
		[DllImport("libX11.so.6")]
		private static extern IntPtr XInternAtom(IntPtr display, string name, int onlyIfExists);
		[DllImport("libX11.so.6")]
		private static extern int XSendEvent(IntPtr display, IntPtr window, int propagate, IntPtr mask, ref XClientMessageEvent e);
		[DllImport("libX11.so.6")]
		private static extern int XCloseDisplay(IntPtr display);

		/// <summary>
		/// Asks the window to close, as a window manager's close button does (WM_DELETE_WINDOW).
		/// </summary>
		private static void CloseWindow(long window)
		{
			IntPtr display = XOpenDisplay(null);
			var e = new XClientMessageEvent
			{
				type = 33,
				window = new IntPtr(window),
				message_type = XInternAtom(display, "WM_PROTOCOLS", 0),
				format = 32,
				data0 = XInternAtom(display, "WM_DELETE_WINDOW", 0)
			};
			// With propagate off and an empty event mask, the X server delivers the event to the
			// client that created the window.
			XSendEvent(display, e.window, 0, IntPtr.Zero, ref e);
			XCloseDisplay(display);
		}

		[Fact]
		public void ProgramStartsTheGameFromTheSettingsDialog()
		{
			string output = RunProgram(BuildOutput, "", StartAndCloseTheGame);
			// GSDK.INI is removed from the build folder so that later runs start without saved
			// settings.
			File.Delete(Path.Combine(BuildOutput, "GSDK.INI"));
			Assert.Contains(">>  - うまくいきました.", output);
			Assert.Contains("Direct3Dを解放しています... 完了.", output);
		}

		[Fact]
		public void PackdirPacksFoldersAndTheGameStartsFromTheArchives()
		{
			string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(folder);
			// Copies the top-level files and the three data folders, so the packing works on
			// copies and the build output is left as it was.
			foreach (string file in Directory.GetFiles(BuildOutput))
				File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
			foreach (string dir in new[] { "Textures", "Sounds", "Music" })
			{
				Directory.CreateDirectory(Path.Combine(folder, dir));
				foreach (string file in Directory.GetFiles(Path.Combine(BuildOutput, dir)))
					File.Copy(file, Path.Combine(folder, dir, Path.GetFileName(file)));
			}
			try
			{
				string output = RunProgram(folder, "/packdir Textures Sounds Nothing Music", () => { });
				// The missing Nothing folder is reported, and packing goes on with Music.
				Assert.Contains("DirectoryPacker: Nothingをパック中...\nDirectoryPacker: 指定されたディレクトリは見つかりません。\nDirectoryPacker: Musicをパック中...", output);
				foreach (string dir in new[] { "Textures", "Sounds", "Music" })
				{
					Assert.True(File.Exists(Path.Combine(folder, dir + ".gsd")));
					// Deleting each packed folder leaves only its .gsd archive, so the second run
					// has to load from the archives.
					Directory.Delete(Path.Combine(folder, dir), true);
				}
				Assert.False(File.Exists(Path.Combine(folder, "Nothing.gsd")));

				output = RunProgram(folder, "", StartAndCloseTheGame);
				Assert.Contains("Direct3Dを解放しています... 完了.", output);
				Assert.DoesNotContain("Exception", output);
			}
			finally
			{
				Directory.Delete(folder, true);
			}
		}

		/// <summary>
		/// Shows the settings dialog through GSDK.Configure on its own thread, calls drive with it
		/// and returns the dialog's result.
		/// </summary>
		private static DialogResult Configure(GSDKConfig cfg, Action<ConfigForm> drive)
		{
			DialogResult result = DialogResult.None;
			var thread = new Thread(() => result = GSDK.Configure(cfg));
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			ConfigForm form = null;
			// Waits up to 30 seconds for the dialog to open, then 500 ms more before drive acts on
			// it.
			Assert.True(SpinWait.SpinUntil(() => (form = Application.OpenForms.OfType<ConfigForm>().FirstOrDefault()) != null, 30000));
			Thread.Sleep(500);
			drive(form);
			Assert.True(thread.Join(30000));
			return result;
		}

		/// <summary>
		/// Searches child controls at any depth by Name and takes the first; a name that matches
		/// nothing throws IndexOutOfRangeException.
		/// </summary>
		private static T Find<T>(Form form, string name) where T : Control
		{
			return (T)form.Controls.Find(name, true)[0];
		}

		/// <summary>
		/// Runs the action on the thread that owns the form's handle and blocks until it has
		/// finished.
		/// </summary>
		private static void OnFormThread(Form form, Action action)
		{
			form.Invoke((MethodInvoker)(() => action()));
		}

		[Fact]
		public void DialogBindsAPressedKeyAndSavesWhatTheNextStartLoads()
		{
			string ini = Path.Combine(Application.StartupPath, "GSDK.INI");
			File.Delete(ini);
			try
			{
				DialogResult result = Configure(new GSDKConfig(), form =>
				{
					// Click the cell of 1P / Down, press K: the cell names it and Left is selected next.
					Label cell = Find<Label>(form, "labelKeyConf00_01");
					Point p = Point.Empty;
					// The screen point 5 pixels into the cell is read on the form's thread, as
					// WinForms expects for control calls.
					OnFormThread(form, () => p = cell.PointToScreen(new Point(5, 5)));
					GameSession.Xdotool("mousemove " + p.X + " " + p.Y + " click 1");
					Thread.Sleep(300);
					GameSession.Xdotool("keydown k");
					Thread.Sleep(100);
					GameSession.Xdotool("keyup k");
					Thread.Sleep(300);
					Assert.Equal("K", cell.Text);
					Assert.True(Find<RadioButton>(form, "Left").Checked);
					OnFormThread(form, () => Find<CheckBox>(form, "FPSを表示する").Checked = true);
					OnFormThread(form, () => Find<Button>(form, "buttonSaveSettings").PerformClick());
				});
				Assert.Equal(DialogResult.No, result);

				// A fresh config filled by the second dialog shows what the first one saved in
				// GSDK.INI; saving returned DialogResult.No.
				var loaded = new GSDKConfig();
				result = Configure(loaded, form =>
				{
					Assert.Equal("K", Find<Label>(form, "labelKeyConf00_01").Text);
					Assert.True(Find<CheckBox>(form, "FPSを表示する").Checked);
					OnFormThread(form, () => Find<CheckBox>(form, "FPSを表示する").Checked = false);
					OnFormThread(form, () => Find<Button>(form, "buttonCancel").PerformClick());
				});
				// Cancel keeps the saved state: unchecking the box reaches neither
				// loaded.Options[3] nor Option3 in GSDK.INI.
				Assert.Equal(DialogResult.Cancel, result);
				Assert.Contains(0x01010000 | (int)DIKeys.K, loaded.KeyConfig.Entries);
				Assert.True(loaded.Options[3].Value);
				Assert.Contains("Option3=True", File.ReadAllText(ini));
			}
			finally
			{
				File.Delete(ini);
			}
		}
	}
}
