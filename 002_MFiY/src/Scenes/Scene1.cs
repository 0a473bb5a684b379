/*
 * Runs one match. It builds the Map from the players chosen in character select and fades in from
 * black. A 3-2-1-Go countdown is driven by framecounter, and the map is updated only after frame
 * 480 and until map.GAMEEND is set. When the game ends, a task chain waits 120 frames, fades the
 * named filter back to black and then opens Scene2 with the map's players. Escape returns to
 * character select at any time.
 */
using System;
using System.Drawing;
using Rentanix.GameSDK.GSystem;
using Rentanix.GameSDK.Direct3D;
using Rentanix.GameSDK.DirectInput;
using MFiY.GObjects;
using Rentanix.GameSDK.TaskSystem;
using Rentanix.GameSDK.TaskSystem.Library;
using MFiY.Resources;
using Fonts = MFiY.Fonts;

namespace MFiY.Scenes
{
	class Scene1 : Scene
	{
		private TaskController taskCon = new TaskController();

		private Map map;

		private int framecounter;
		private bool exiting;

		public override void Initialize()
		{
			ColorFilter filter = new ColorFilter(Argb.Black);
			// The filter is registered by name so the end sequence can retrieve it and fade it
			// again.
			taskCon.AddTask(255, filter, "FILTER");
			taskCon.AddTask(0, filter.FadeTo(120, 0));
			this.map = new Map(CHARASELE.players);
		}

		public override void Draw()
		{
			this.map.Draw();
			GSDK.D3D.Viewport = Rectangle.Empty;
			// Countdown timeline: the screen is only dimmed until frame 300. Then "3", "2" and "1"
			// show for 60 frames each, matching the ReadyCount sounds in Internal, and after that
			// "Go" scrolls.
			if (framecounter < 300)
			{
				GSDK.D3D.DrawFadeFilter((int)Argb.Black.SetAlpha(64));
			}
			else if (framecounter < 360)
			{
				GSDK.D3D.DrawFadeFilter((int)Argb.Black.SetAlpha(64));
				// A black copy drawn 4 pixels down and right forms a drop shadow under the white
				// text.
				Fonts.Broadway120.DrawText(new Point(314, 224), "3", (int)Argb.Black);
				Fonts.Broadway120.DrawText(new Point(310, 220), "3", (int)Argb.White);
			}
			else if (framecounter < 420)
			{
				GSDK.D3D.DrawFadeFilter((int)Argb.Black.SetAlpha(64));
				Fonts.Broadway120.DrawText(new Point(314, 224), "2", (int)Argb.Black);
				Fonts.Broadway120.DrawText(new Point(310, 220), "2", (int)Argb.White);
			}
			else if (framecounter < 480)
			{
				GSDK.D3D.DrawFadeFilter((int)Argb.Black.SetAlpha(64));
				Fonts.Broadway120.DrawText(new Point(314, 224), "1", (int)Argb.Black);
				Fonts.Broadway120.DrawText(new Point(310, 220), "1", (int)Argb.White);
			}
			else if (framecounter < 1500)
			{
				int val = this.framecounter - 480;
				// "Go" slides left 16 pixels per frame from x = 800. For example, val 10 gives x =
				// 640, and it has left the screen long before it stops being drawn at frame 1500.
				Fonts.Broadway120.DrawText(new Point(800 - val * 16 + 4, 254), "Go", (int)Argb.Black);
				Fonts.Broadway120.DrawText(new Point(800 - val * 16, 250), "Go", (int)Argb.White);
			}
			if (map.GAMEEND)
			{
				GSDK.D3D.DrawFadeFilter((int)Argb.Black.SetAlpha(64));
				Fonts.Broadway120.DrawText(new Point(194, 224), "END", (int)Argb.Black);
				Fonts.Broadway120.DrawText(new Point(190, 220), "END", (int)Argb.White);
			}
			taskCon.Draw();
		}

		public override void Internal()
		{
			this.framecounter++;
			taskCon.Internal();
			if (GSDK.DInput.DeviceState.Keyboard[DIKeys.Escape].Pushed)
			{
				map.bgm.Stop();
				GSDK.SceneController.ChangeScene(new CharaSele(), true);
			}
			switch (framecounter)
			{
				case 300:
					Sounds.ReadyCount.Play();
					break;
				case 360:
					Sounds.ReadyCount.Play();
					break;
				case 420:
					Sounds.ReadyCount.Play();
					break;
				case 480:
					// There is a one-in-five chance of playing the alternate Go sound.
					if (new Random().Next(5) == 0) Sounds.ReadyGoAtari.Play();
					else Sounds.ReadyGo.Play();
					break;
			}
			// The map is frozen during the countdown and once the game has ended.
			if (this.framecounter > 480 && !map.GAMEEND)
			{
				this.map.Update();
			}
			// The exiting flag ensures the end sequence is queued only once.
			if (map.GAMEEND&&!exiting)
			{
				exiting = true;
				taskCon.AddTask(0, new Sleep(120))
					.AppendNext(((DrawableTask)taskCon.GetNamedTask("FILTER")).FadeTo(120, 255))
					.AppendNext(new SimpleTask(delegate {
						GSDK.SceneController.ChangeScene(new Scene2(map.Players), false);
					}));
			}
		}
	}
}
