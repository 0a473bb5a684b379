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
		}
	}
}
