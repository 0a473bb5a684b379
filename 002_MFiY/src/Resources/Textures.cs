/*
 * Loads textures on first use into static fields or dictionaries and cuts animations and sprites
 * out of them. Later calls reuse the cached texture but return new anime or sprite objects.
 * Character textures are keyed by PlayerChara and other sheets are held in fields; gimmick_others
 * is shared by LoadTower and LoadItems.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Rentanix.GameSDK.Direct3D;
using Rentanix.GameSDK.Util;

namespace MFiY.Resources
{
    static class Textures
    {
		/// <summary>
		/// Keyed by character only, so the dot sheet file loaded by whichever of LoadWalkAnimes or
		/// LoadChara runs first for a character is kept for later calls.
		/// </summary>
		static Dictionary<PlayerChara, D3DTexture> dotTextures = new Dictionary<PlayerChara, D3DTexture>();
		static Dictionary<PlayerChara, D3DTexture> charaTextures = new Dictionary<PlayerChara, D3DTexture>();

		public static Dictionary<PlayerChara, D3DAnime> LoadWalkAnimes(D3DDevice device)
		{
			var d = new Dictionary<PlayerChara, D3DAnime>();
			// Walks the first eight PlayerChara values, loading the 1p sheet when none is cached,
			// and returns one walk anime per character cut from x = 64 on the first row.
			for (int c=0; c<8; ++c)
			{
				var chara = (PlayerChara)c;
				if (!dotTextures.ContainsKey(chara))
				{
					dotTextures[chara] = device.LoadTexture("Textures/" + chara.ToString() + "_dot_" + 1 + "p.png");
					charaTextures[chara] = device.LoadTexture("Textures/" + chara.ToString() + "_chara.png");
				}
				var tex = dotTextures[chara];

				d[chara] = tex.CreateAnime(new System.Drawing.Point(64,64), new System.Drawing.Size(32, 64), new System.Drawing.Point(16, 48), 6, 1, 6, 0);
			}
			return d;
		}
        /// <summary>
        /// Builds stand and walk animes for four 64-pixel rows of the dot sheet, stand from x = 0
        /// and walk from x = 64. Each frame is 32 by 64 with its origin at (16, 48), and the full
        /// character image is added under CharaGra.
        /// </summary>
        public static Dictionary<PlayerAction, D3DAnime[]> LoadChara(D3DDevice device, PlayerChara c, int color)
        {
			if (!dotTextures.ContainsKey(c))
			{
				dotTextures[c] = device.LoadTexture("Textures/" + c.ToString() + "_dot_" + color + "p.png");
				charaTextures[c] = device.LoadTexture("Textures/" + c.ToString() + "_chara.png");
			}
			var tex = dotTextures[c];

			var standAnime = new D3DAnime[4];
			for (int i = 0; i < 4; ++i)
			{
				standAnime[i] = tex.CreateAnime(new System.Drawing.Point(0, i * 64), new System.Drawing.Size(32, 64), new System.Drawing.Point(16, 48), 1, 1, 4, 0);
			}
			var walkAnime = new D3DAnime[4];
			for (int i = 0; i < 4; ++i)
			{
				walkAnime[i] = tex.CreateAnime(new System.Drawing.Point(64, i * 64), new System.Drawing.Size(32, 64), new System.Drawing.Point(16, 48), 6, 1, 4, 0);
			}
            return new Dictionary<PlayerAction, D3DAnime[]>() 
			{
				{ PlayerAction.Stand, standAnime },
				{ PlayerAction.Walk, walkAnime },
				{ PlayerAction.CharaGra, new D3DAnime[]{ charaTextures[c].CreateAnime(System.Drawing.Point.Empty, System.Drawing.Size.Empty, System.Drawing.Point.Empty, 1, 1, 1, 0) } },
			};
        }
		static D3DTexture gimmick_circle, gimmick_others, shield, panel, shot, bg1, help, map1, map2, map3;

		public static D3DAnime[] LoadTower(D3DDevice device, TowerColor color)
		{
			if (gimmick_others == null)
			{
				gimmick_others = device.LoadTexture("Textures/gimmick_others.png");
			}
			D3DAnime[] d = new D3DAnime[2];
			var charas = new List<D3DChara>();
			// Twenty sprites, four per column: height / 4 selects x = 96, 128, 160, 192 or 224,
			// and the colour picks the 64-pixel row starting at y = 64. Example: height 9 uses x =
			// 160.
			for (int height = 0; height < 20; ++height)
			{
				charas.Add(gimmick_others.CreateChara(new System.Drawing.Rectangle(96 + height / 4 * 32, 64 + (int)color * 64, 32, 64),
					new System.Drawing.Point(16, 48)));
			}
			d[0] = new D3DAnime(charas.ToArray());
			// ToArray copies the list, so reversing it afterwards leaves d[0] in forward order and
			// makes d[1] the reversed sequence.
			charas.Reverse();
			d[1] = new D3DAnime(charas.ToArray());
			return d;
		}
		public static D3DAnime[] LoadCircle(D3DDevice device, CircleColor color)
		{
			if (gimmick_circle == null)
			{
				gimmick_circle = device.LoadTexture("Textures/gimmick_circle.png");
			}
			// Three animes from the colour's row, starting at x = 0, 32 and 128.
			return new D3DAnime[]{
				gimmick_circle.CreateAnime(new System.Drawing.Point(0, (int)color * 64), new System.Drawing.Size(32, 64), new System.Drawing.Point(16, 48), 1, 1, 4, 0),
				gimmick_circle.CreateAnime(new System.Drawing.Point(32, (int)color * 64), new System.Drawing.Size(32, 64), new System.Drawing.Point(16, 48), 3, 1, 4, 0),
				gimmick_circle.CreateAnime(new System.Drawing.Point(128, (int)color * 64), new System.Drawing.Size(32, 64), new System.Drawing.Point(16, 48), 3, 1, 4, 0),
			};
		}
		public static D3DAnime LoadEffect(D3DDevice device)
		{
			if (shield == null)
			{
				shield = device.LoadTexture("Textures/shield.png");
			}
			// Frames are 128 by 128 with the origin at their centre.
			return shield.CreateAnime(new System.Drawing.Point(0, 0), new System.Drawing.Size(128, 128), new System.Drawing.Point(64, 64), 4, 2, 3, -1);
		}
		public static D3DAnime LoadPanel(D3DDevice device)
		{
			if (panel == null)
			{
				panel = device.LoadTexture("Textures/panel_04.png");
			}
			return panel.CreateAnime(new System.Drawing.Point(0, 32), new System.Drawing.Size(32, 32), new System.Drawing.Point(16, 16), 1, 1, 1, 0);
		}

		public static D3DAnime LoadBullet(D3DDevice device)
		{
			if (shot == null)
			{
				shot = device.LoadTexture("Textures/shot.png");
			}
			return shot.CreateAnime(new System.Drawing.Point(0, 64), new System.Drawing.Size(32, 64), new System.Drawing.Point(16, 16), 8, 1, 2, 0);
		}

		public static D3DChara LoadMap(D3DDevice device, int i)
		{
			// All three map textures load together on the first call, each passing Argb.Black; any
			// index other than 0, 1 or 2 returns null.
			if(map1 == null) {
				map1 = device.LoadTexture("Textures/map1.png", Argb.Black);
				map2 = device.LoadTexture("Textures/map2.png", Argb.Black);
				map3 = device.LoadTexture("Textures/map3.png", Argb.Black);
			}

			switch (i)
			{
				case 0:
					return map1.CreateChara(System.Drawing.Rectangle.Empty, System.Drawing.Point.Empty);
				case 1:
					return map2.CreateChara(System.Drawing.Rectangle.Empty, System.Drawing.Point.Empty);
				case 2:
					return map3.CreateChara(System.Drawing.Rectangle.Empty, System.Drawing.Point.Empty);
				default:
					return null;
			}
			
		}
		/// <summary>
		/// Shares gimmick_others with LoadTower, so whichever method runs first loads it.
		/// </summary>
		public static D3DAnime LoadItems(D3DDevice device)
		{
			if (gimmick_others == null)
			{
				gimmick_others = device.LoadTexture("Textures/gimmick_others.png");
			}
			return gimmick_others.CreateAnime(new System.Drawing.Point(0,  0), new System.Drawing.Size(32, 32),
				new System.Drawing.Point(16, 16), 4, 2, 1, 0);
		}
		public static D3DChara LoadResultBackground(D3DDevice device)
		{
			if (bg1 == null)
			{
				bg1 = device.LoadTexture("Textures/background00.png");
			}

			return bg1.CreateChara(System.Drawing.Rectangle.Empty, System.Drawing.Point.Empty);
		}

		public static D3DChara LoadHelp(D3DDevice device)
		{
			if (help == null)
			{
				help = device.LoadTexture("Textures/help.png");
			}

			return help.CreateChara(System.Drawing.Rectangle.Empty, System.Drawing.Point.Empty);
		}
    }
}
