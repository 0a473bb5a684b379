/*
 * Character select. It loads the fonts, sounds and music that the later scenes use, then runs four
 * PlayerSelector slots each frame. GoNext refuses with the NG sound while any active slot is
 * undecided. Otherwise it stores a GOPlayer for each decided slot in the static CHARASELE.players,
 * where Scene1 reads it, and moves on to Help.
 */
namespace MFiY.Scenes
{
	using System.Drawing;
	using Rentanix.GameSDK.Direct3D;
	using Rentanix.GameSDK.GSystem;
	using Rentanix.GameSDK.TaskSystem;
	using MFiY.Resources;
	using MFiY.GObjects;
	using MFiY.UI;
	using Fonts = MFiY.Fonts;

	class CharaSele : Scene
	{
		private D3DChara help;
		private PlayerSelector[] selector = new PlayerSelector[4];

		public override void Initialize()
		{
			help = Textures.LoadHelp(GSDK.D3D);
			StaticResourceLoader.LoadFonts(typeof(Fonts));
			StaticResourceLoader.LoadSounds(typeof(Resources.Sounds));
			StaticResourceLoader.LoadMusic(typeof(Music.BgmTracks));
			for (int n = 0; n < 4; n++)
			{
				selector[n] = new PlayerSelector(this, n);
			}
			Music.BgmTracks.SummerWind.PlayFadeIn(1);
		}

		public override void Draw()
		{
			help.Draw(Point.Empty);
			GSDK.D3D.DrawFadeFilter((int)Argb.Black.SetAlpha(128));
			Fonts.Broadway64.DrawText(new Point(16, 16), "MFiY", (int)Argb.Black);
			Fonts.Broadway64.DrawText(new Point(10, 10), "MFiY", (int)Argb.White);
			Fonts.Broadway64.DrawText(new Point(94, 104), "Character Select", (int)Argb.Black);
			Fonts.Broadway64.DrawText(new Point(90, 100), "Character Select", (int)Argb.White);

			for (int n = 0; n < 4; n++)
			{
				selector[n].Draw();
			}
		}

		public override void Internal()
		{
			for (int n = 0; n < 4; n++)
			{
				selector[n].Update();
			}
		}

		internal void GoNext()
		{
			for (int n = 0; n < 4; n++)
			{
				if (selector[n].Active && !selector[n].Decided)
				{
					Sounds.NG.Play();
					return;
				}
			}
			// A fresh array is built on each call. Undecided slots stay null, and Map and Scene2
			// rely on that.
			CHARASELE.players = new GOPlayer[4];
			for (int n = 0; n < 4; n++)
			{
				if (selector[n].Decided)
				{
					// An offset of 8 * n gives player n buttons 8n to 8n + 6. For example, player
					// 2 uses buttons 16–22.
					CHARASELE.players[n] = new GOPlayer(new UserInput(8 * n), selector[n].Result, n);
				}
			}
			Sounds.Decide.Play();
			GSDK.SceneController.ChangeScene(new Help(), false);
		}
	}

	class CHARASELE
	{
		/// <summary>
		/// This is set by GoNext and read when Scene1 initializes, so it stays null until a
		/// selection is confirmed.
		/// </summary>
		public static GOPlayer[] players;
	}
}
