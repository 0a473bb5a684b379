/*
 * Runs on the shared GameSession and checks that after 31 frames the game is still on character
 * select and its window is centred on the screen.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MFiY.Scenes;
using Rentanix.GameSDK.GSystem;
using Xunit;

namespace Tests
{
	[Collection("Game")]
	public class StartTests
	{
		private GameSession game;

		public StartTests(GameSession game)
		{
			this.game = game;
		}

		[Fact]
		public void StartButtonRunsTheGameOnCharacterSelect()
		{
			game.Run(frame => frame == 30);
			Assert.IsType<CharaSele>(GSDK.SceneController.CurrentScene);

			// The window opens centred on the screen, up to the frame that the form counts in its size.
			var geometry = GameSession.Xdotool("search --name ^GameSession$ getwindowgeometry --shell").Split('\n')
				.Where(line => line.Contains("=")).ToDictionary(line => line.Split('=')[0], line => int.Parse(line.Split('=')[1]));
			Rectangle screen = Screen.PrimaryScreen.Bounds;
			// A centred window has X on each side, so 2X plus its width equals the screen width,
			// within 32 pixels for the window frame.
			Assert.InRange(geometry["X"] * 2 + geometry["WIDTH"], screen.Width - 32, screen.Width + 32);
			Assert.InRange(geometry["Y"] * 2 + geometry["HEIGHT"], screen.Height - 32, screen.Height + 32);
		}
	}
}
