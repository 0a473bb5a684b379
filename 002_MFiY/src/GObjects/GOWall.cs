/*
 * Wall tile with a 26-pixel square hit box centred on its position; only walls built with draw set
 * show frame 6 of the item sheet, and invisible walls still carry a hit box.
 */
using Rentanix.GameSDK.GSystem;

using Rect = System.Drawing.Rectangle;

namespace MFiY.GObjects
{
	class GOWall : GObject
	{
		private bool draw;

		Rentanix.GameSDK.Direct3D.D3DAnime anime;
		public GOWall(bool draw)
		{
			HitRect = new Rect(-13, -13, 26, 26);
			this.draw = draw;
			
			this.anime = Resources.Textures.LoadItems(GSDK.D3D);
		}
		public override void Update()
		{
		}
		public override void Draw()
		{
			if (draw)
			{
				anime[6].Draw(new System.Drawing.Point(X, Y));
			}
		}
	}
}
