/*
 * Shows the help image before a match. After a 20-frame delay, a press starts a black fade and
 * fades out the music, and 100 frames later the scene switches to Scene1.
 */
namespace MFiY.Scenes
{
	using System;
	using System.Drawing;
	using Rentanix.GameSDK.GSystem;
	using Rentanix.GameSDK.Direct3D;
	using MFiY.Resources;
	using Fonts = MFiY.Fonts;

	class Help : Scene
	{
		private D3DChara help;
		private int framecounter;
		private int fadestart;
		private bool gonext = false;

		public override void Draw()
		{
			help.Draw(Point.Empty);
			if (fadestart > 0)
			{
				var val = framecounter - fadestart;
				// Alpha rises by 3 per frame and reaches full black after 85 frames. For example,
				// val 50 gives alpha 150.
				GSDK.D3D.DrawFadeFilter((int)Argb.Black.SetAlpha(Math.Min(val * 3, 255)));
			}
		}

		public override void Initialize()
		{
			help = Textures.LoadHelp(GSDK.D3D);
		}

		public override void Internal()
		{
			this.framecounter++;
			if (framecounter < 20) return;
			// Buttons 4, 12, 20 and 28 are button 4 of each player's block of 8, the same button
			// UserInput reads as Spel.
			if (GSDK.DInput.ButtonsState[4].Pushed ||
				GSDK.DInput.ButtonsState[12].Pushed ||
				GSDK.DInput.ButtonsState[20].Pushed ||
				GSDK.DInput.ButtonsState[28].Pushed)
			{
				// The gonext flag stops a second press from restarting the fade or replaying the
				// sound.
				if (gonext == false)
				{
					gonext = true;
					Sounds.Decide.Play();
					Music.BgmTracks.SummerWind.StopFadeOut(2000);
					fadestart = framecounter;
				}
			}
			if (fadestart > 0 && framecounter - fadestart > 100)
			{
				GSDK.SceneController.ChangeScene(new Scene1(), true);
			}
		}
	}
}
