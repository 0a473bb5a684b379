/*
 * Floating score popup that drifts sideways by sign, arcs up then down, fades and removes itself;
 * each draw puts a white copy two pixels behind the player-coloured number.
 */
using System;
using System.Linq;
using Rentanix.GameSDK.GSystem;
using Rentanix.GameSDK.Direct3D;

namespace MFiY.GObjects
{
	class GOScore : GObject
	{
		GOPlayer  player;
		int value;
		int frames;
		int alpha = 600;

		int vx=5, vy = -7;

		public GOScore(GOPlayer p, int value)
		{
			player = p;
			this.value = value;
			// The constructor always replaces the initial vx: the sign of value picks the drift
			// direction, and zero counts as positive and shows "+0".
			if (value < 0)
				vx = -1;
			else
				vx = 1;
		}
		public override void Update()
		{
			++frames;
			X += vx;
			Y += vy;
			// alpha drops by 10 from 600, so the popup lives for 60 updates; because opacity is
			// capped at 255, it stays fully opaque until update 35, when alpha reaches 250.
			alpha -= 10;
			// vy starts at -7 and gains one every third update, so the popup rises, stops rising
			// after 21 updates and then falls.
			if (frames%3 == 0)
				++vy;
			if (alpha <= 0)
				Map.RemoveEffect(this);
		}
		public override void Draw()
		{
			int opacity = Math.Min(255, alpha);
			if (value < 0)
			{
				Fonts.Impact28.DrawText(new System.Drawing.Point(X + 2, Y + 2), value.ToString(),
					(int)Argb.White.SetAlpha(opacity));
				Fonts.Impact28.DrawText(new System.Drawing.Point(X, Y), value.ToString(),
					(int)(player.PlayerColor.SetAlpha(opacity) * Argb.Gray));
			}
			else
			{
				Fonts.Impact28.DrawText(new System.Drawing.Point(X + 2, Y + 2), "+" + value.ToString(),
					(int)Argb.White.SetAlpha(opacity));

				
				Fonts.Impact28.DrawText(new System.Drawing.Point(X, Y), "+" + value.ToString(),
					(int)(player.PlayerColor.SetAlpha(opacity)));
			}
			
		}
	}
}
