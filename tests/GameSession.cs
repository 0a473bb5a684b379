/*
 * Runs the game (GSDK.Run on the character-select scene, with the game's files in the test's folder)
 * on its own thread, once for all tests of the "Game" collection: the game's static resources can
 * be loaded only once a process. Test steps run inside its frame loop, after each frame is presented.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Threading;
using MFiY.Scenes;
using Rentanix.GameSDK.DirectInput;
using Rentanix.GameSDK.GSystem;
using Rentanix.GameSDK.GSystem.Settings;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	[CollectionDefinition("Game")]
	public class GameCollection : ICollectionFixture<GameSession>
	{
	}

	public class GameSession : IDisposable
	{
		private Thread thread;
		private Func<int, bool> step;
		private int stepFrame;
		private Exception error;
		private ManualResetEventSlim stepDone = new ManualResetEventSlim();

		public GameSession()
		{
			thread = new Thread(() =>
			{
				try
				{
					Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
					GSDKConfig cfg = new GSDKConfig { GameTitle = "GameSession", ScreenSize = new Size(800, 600), StartScene = new CharaSele() };
					// Player 1's Down, Left, Right, Spel and Shot and player 2's Spel, as ConfigForm writes the entries.
					cfg.KeyConfig.Entries = new int[] { 0x00010000 | (int)DIKeys.DownArrow, 0x00020000 | (int)DIKeys.LeftArrow,
						0x00030000 | (int)DIKeys.RightArrow, 0x00040000 | (int)DIKeys.Z, 0x00050000 | (int)DIKeys.X,
						0x000C0000 | (int)DIKeys.Comma };
					GSDK.Run(cfg);
				}
				catch (Exception e)
				{
					error = e;
				}
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			WaitFor(() => GSDK.SceneController != null && GSDK.SceneController.CurrentScene != null ? GSDK.D3D : null);
			GSDK.D3D.Drew += Pump;
		}

		public T WaitFor<T>(Func<T> get) where T : class
		{
			for (int i = 0; i < 600; i++)
			{
				if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
				T value = get();
				if (value != null) return value;
				Thread.Sleep(50);
			}
			throw new TimeoutException();
		}

		private void Pump()
		{
			Func<int, bool> current = step;
			if (current == null) return;
			bool done;
			try
			{
				done = current(stepFrame++);
			}
			catch (Exception e)
			{
				error = e;
				done = true;
			}
			if (done)
			{
				step = null;
				stepDone.Set();
			}
		}

		/// <summary>
		/// Calls body once a frame with the frame's number from 0, inside the game loop, until it
		/// returns true.
		/// </summary>
		public void Run(Func<int, bool> body)
		{
			error = null;
			stepFrame = 0;
			stepDone.Reset();
			step = body;
			if (!stepDone.Wait(60000)) throw new TimeoutException();
			if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
		}

		/// <summary>
		/// Holds a key down for a few frames on the game window, as a player does, through xdotool.
		/// </summary>
		public static void Press(string key)
		{
			Xdotool("search --name ^GameSession$ windowfocus");
			Xdotool("keydown " + key);
			Thread.Sleep(150);
			Xdotool("keyup " + key);
			Thread.Sleep(150);
		}

		public static string Xdotool(string args)
		{
			using (Process p = Process.Start(new ProcessStartInfo("xdotool", args) { UseShellExecute = false, RedirectStandardOutput = true }))
			{
				string output = p.StandardOutput.ReadToEnd();
				p.WaitForExit();
				return output;
			}
		}

		public void Dispose()
		{
			Run(frame => { GSDK.ExitGame(); return true; });
			if (!thread.Join(30000)) throw new TimeoutException("GSDK.Run did not return after ExitGame.");
		}
	}
}
