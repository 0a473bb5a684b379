/*
 * Results screen. It sorts the players by descending score with empty slots last, and calls a draw
 * when the top two scores tie. Draw animates letterbox bars, the winner art, a white flash and a
 * banner, all from framecounter. Internal only starts the Win music and counts frames. After frame
 * 300 a press skips ahead to 840, where the screen and music fade. At 1080 the scene returns to
 * character select.
 */
using MFiY.GObjects;
using Rentanix.GameSDK.GSystem;

namespace MFiY.Scenes
{
	using System;
	using System.Drawing;
	using Rentanix.GameSDK.Direct3D;
	using Rentanix.GameSDK.TaskSystem;
	using MFiY.Resources;
	using MFiY.Music;
	using Fonts = MFiY.Fonts;

	class Scene2 : Scene
	{
		private TaskController taskCon = new TaskController();
		private GOPlayer[] players;
		private bool draw;
		private D3DChara bg;
		private int framecounter;

		public Scene2(GOPlayer[] players)
		{
			this.players = players;
			// The array passed in is sorted in place, so the caller's array order changes as well.
			Array.Sort(players, delegate(GOPlayer a, GOPlayer b) {
				// Null slots sort after every player, and two nulls compare equal.
				if (a == null || b == null) return a == b ? 0 : a == null ? 1 : -1;
				// Subtracting a from b sorts highest first. With scores 5 and 3 the result is -2,
				// so the 5 comes first.
				return b.Score - a.Score;
			});
			// players[0] must be non-null. With a single player, players[1] is null and the result
			// is never a draw.
			if (players[1] != null && players[0].Score == players[1].Score)
			{
				draw = true;
			}
		}

		public override void Draw()
		{
			bg.Draw(new Point(), 1.25, 1.25, 0, (int)Argb.White);
			if (framecounter > 30)
			{
				int val = this.framecounter - 30;
				// Each bar grows 11 pixels per frame and stops at 130, which it reaches at val 12.
				GSDK.D3D.DrawFilledRectangle(new Rectangle(0, 0, 800, Math.Min(val * 11, 130)), (int)Argb.Black);
				if (!draw)
				{
					D3DChara chara = players[0].PlayerAnime[PlayerAction.CharaGra][0][0];
					// Six copies of the winner's art slide left 32 pixels per frame and stop at x
					// = 0. For example, val 10 puts the white one at 800 - 320 + 30 = 510.
					chara.Draw(new Point(Math.Max(0, 800 - val * 32 + 1080), 60), (int)Argb.Blue);
					chara.Draw(new Point(Math.Max(0, 800 - val * 32 + 830), 60), (int)Argb.Blue);
					chara.Draw(new Point(Math.Max(0, 800 - val * 32 + 680), 60), (int)Argb.Blue);
					chara.Draw(new Point(Math.Max(0, 800 - val * 32 + 430), 60), (int)Argb.Blue);
					chara.Draw(new Point(Math.Max(0, 800 - val * 32 + 280), 60), (int)Argb.Blue);
					chara.Draw(new Point(Math.Max(0, 800 - val * 32 + 30), 60), (int)Argb.White);
				}
				GSDK.D3D.DrawFilledRectangle(new Rectangle(0, 600 - Math.Min(val * 11, 130), 800, Math.Min(val * 11, 130)), (int)Argb.Black);
			}
			if (framecounter > 100)
			{
				int val = this.framecounter - 100;
				// An additive white flash starts after frame 100 and fades by 5 alpha per frame,
				// reaching zero at val 51.
				GSDK.D3D.BlendMode = D3DBlendMode.AddBlend;
				GSDK.D3D.DrawFadeFilter((int)Argb.White.SetAlpha(Math.Max(255 - val * 5, 0)));
				GSDK.D3D.BlendMode = D3DBlendMode.AlphaBlend;
			}
			if (framecounter > 60)
			{
				if (!draw)
				{
					int val = this.framecounter - 60;
					// The banner slides in to x = 140 with a shadow tinted by the winner's colour.
					// PlayerID is shown 1-based.
					Fonts.Broadway70.DrawText(
						new Point(Math.Max(140, 900 - val * 32) + 4, 24),
						"Player " + (players[0].PlayerID + 1) + " WIN!",
						(int)(players[0].PlayerColor * Argb.LightGray)
						);
					Fonts.Broadway70.DrawText(
						new Point(Math.Max(140, 900 - val * 32), 20),
						"Player " + (players[0].PlayerID + 1) + " WIN!",
						(int)Argb.White
						);
				}
				else
				{
					int val = this.framecounter - 60;
					Fonts.Broadway70.DrawText(
						new Point(Math.Max(140, 900 - val * 32) + 4, 24),
						"DRAW GAME",
						(int)Argb.LightGray
						);
					Fonts.Broadway70.DrawText(
						new Point(Math.Max(140, 900 - val * 32), 20),
						"DRAW GAME",
						(int)Argb.White
						);
				}
			}
			if (framecounter > 300)
			{
				Fonts.Broadway70.DrawText(new Point(300, 500), "Thank you for playing.", 0.4, 0.4, 0, (int)Argb.White);
				// The skip works only between frames 301 and 839. Setting 840 starts the fade once
				// Internal moves the counter past 840.
				if (framecounter < 840&&(GSDK.DInput.ButtonsState[4].Pushed ||
					GSDK.DInput.ButtonsState[12].Pushed ||
					GSDK.DInput.ButtonsState[20].Pushed ||
					GSDK.DInput.ButtonsState[28].Pushed)
					)
				{
					framecounter = 840;
				}
			}
			if (framecounter > 840)
			{
				int val = this.framecounter - 840;
				// The black fade rises by 2 alpha per frame and is fully black at val 128.
				GSDK.D3D.DrawFadeFilter((int)Argb.Black.SetAlpha(Math.Min(val * 2, 255)));
				BgmTracks.Win.StopFadeOut(2000);
			}
			// This is an exact match, which the skip cannot jump over because it lands on 840.
			if (framecounter == 1080)
			{
				GSDK.SceneController.ChangeScene(new CharaSele(), true);
			}
		}

		public override void Initialize()
		{
			this.bg = Textures.LoadResultBackground(GSDK.D3D);
		}

		public override void Internal()
		{
			// framecounter is 0 only before the first increment, so the music restarts exactly
			// once.
			if (framecounter == 0)
			{
				BgmTracks.Win.Stop();
				BgmTracks.Win.PlayFadeIn(1);
			}
			this.framecounter++;
		}
	}

}
