using System.IO;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Rentanix.GameSDK.Base;
using Rentanix.GameSDK.Base.IO;
using System.Drawing;

namespace Rentanix.GameSDK.Direct3D
{
	/// <summary>
	/// 画像ファイルから読み込んだテクスチャを操作します。
	/// </summary>
	public unsafe class D3DTexture : DXResource
	{
		protected D3DDevice direct3D;
		protected Texture texture = null;
		protected string path;
		protected int colorKey;

		/// <summary>
		/// Texture オブジェクトを取得します。
		/// </summary>
		public Texture Texture
		{
			get
			{
				return (this.texture);
			}
		}

		protected Size size = Size.Empty;
		/// <summary>
		/// テクスチャのサイズを取得します。
		/// </summary>
		public Size Size
		{
			get { return size; }
		}

		/// <summary>
		/// 関連付けられている D3DDevice オブジェクトを取得します。
		/// </summary>
		public D3DDevice Direct3D
		{
			get { return (this.direct3D); }
		}

		protected D3DTexture()
		{
		}
		/// <summary>
		/// テクスチャリソースの初期化を行います
		/// </summary>
		/// <param name="path">画像ファイルのパス</param>
		/// <param name="colorKey">透過色</param>
		public D3DTexture(string path, int colorKey)
		{
			this.path = path;
			this.colorKey = colorKey;
		}

		/// <summary>
		/// 直接にテクスチャリソースの取得を行います
		/// </summary>
		/// <param name="d3d">Direct3D デバイスラッパー</param>
		public virtual void Load(D3DDevice d3d)
		{
			lock (this)
			{
				if (this.texture != null) return;
				direct3D = d3d;
				using (Stream reader = FileIO.Open(path))
				{
					this.texture = TextureLoader.FromStream(d3d.Device, reader, 0, 0,
						1, Usage.None, Format.A8R8G8B8, Pool.Managed, Filter.None, Filter.None, this.colorKey);
				}
				SurfaceDescription view = this.texture.GetLevelDescription(0);

				this.size = new Size(view.Width, view.Height);
				direct3D.AssociateResource(this);
			}
		}

		/// <summary>
		/// テクスチャの指定位置を描画します。<br />
		/// NOTE: このメソッドは、BlendMode プロパティの影響を受けませんが、それ以外のRenderState状態は自動的に調整されます。
		/// </summary>
		/// <param name="source">描画をする矩形範囲</param>
		/// <param name="center">中心点</param>
		/// <param name="dest">リソースの描画範囲</param>
		public void Draw(Rectangle source, Point center, Point dest)
		{
			direct3D.UpdateBlendMode();
			direct3D.LocalTransform = MathLib.Transform2D(1, 1, 0, dest.X, dest.Y);
			direct3D.Sprite.Draw(texture, source, new Vector3(center.X, center.Y, 0), Vector3.Empty, (int)Argb.White);
		}

        /// <summary>
        /// テクスチャの指定位置を描画します。<br />
        /// NOTE: このメソッドは、BlendMode プロパティの影響を受けませんが、それ以外のRenderState状態は自動的に調整されます。
        /// </summary>
        /// <param name="source">描画をする矩形範囲</param>
        /// <param name="center">中心点</param>
        /// <param name="dest">リソースの描画範囲</param>
        /// <param name="color">重ね合わる色</param>
        public void Draw(Rectangle source, Point center, Point dest, int color)
        {
            direct3D.UpdateBlendMode();
            direct3D.LocalTransform = MathLib.Transform2D(1, 1, 0, dest.X, dest.Y);
            direct3D.Sprite.Draw(texture, source, new Vector3(center.X, center.Y, 0), Vector3.Empty, color);
        }

        /// <summary>
        /// テクスチャの指定位置・回転角度・色で描画します。<br />
        /// NOTE: このメソッドは、BlendMode プロパティの影響を受けませんが、それ以外のRenderState状態は自動的に調整されます。
        /// </summary>
        /// <param name="source">描画をする矩形範囲</param>
        /// <param name="center">中心点</param>
        /// <param name="dest">リソースの描画範囲</param>
        /// <param name="angle">回転角度</param>
        /// <param name="color">重ね合わせる色</param>
        public void Draw(Rectangle source, Point center, Point dest, double scaleX, double scaleY, double angle, int color)
        {
            direct3D.UpdateBlendMode();
            direct3D.LocalTransform = MathLib.Transform2D(scaleX, scaleY, angle, dest.X, dest.Y);
            direct3D.Sprite.Draw(texture, source, new Vector3(center.X, center.Y, 0), Vector3.Empty, color);
        }

		/// <summary>
		/// 同期的にテクスチャのアニメーションを生成します。
		/// </summary>
		/// <param name="start">開始座標</param>
		/// <param name="size">画像サイズ</param>
		/// <param name="center">中心点</param>
		/// <param name="x">横のコマ数</param>
		/// <param name="y">縦のコマ数</param>
		/// <param name="f">コマ毎のフレーム数</param>
		/// <param name="loopPoint">ループするフレーム番号</param>
		/// <returns></returns>
		public D3DAnime CreateAnime(Point start, Size size, Point center, int x, int y, int f, int loopPoint)
		{
			return new D3DAnime(this, start, size, center, x, y, f, loopPoint);
		}
		/// <summary>
		/// 同期的にスプライトを生成します。
		/// </summary>
		/// <param name="source">スプライト元</param>
		/// <param name="center">中心点</param>
		/// <returns></returns>
		public D3DChara CreateChara(Rectangle source, Point center)
		{
			return new D3DChara(this, source, center);
		}

		protected override void Release()
		{
			if (texture != null)
			{
				try
				{
					texture.Dispose();
					texture = null;
				}
				catch
				{
				}
			}
		}
	}
}
