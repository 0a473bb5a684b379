/*
 * Describes one sprite as a region of a texture plus a centre point. It draws by passing that
 * region and centre to the texture's Draw overloads, together with the destination and any colour,
 * scale or rotation.
 */
using System.Drawing;
namespace Rentanix.GameSDK.Direct3D
{
	/// <summary>
	/// Texture, region and centre are fixed at construction; only subclasses can change them
	/// through the protected fields.
	/// </summary>
	public class D3DChara
	{
		protected D3DTexture		d3DTexture;
		protected Rectangle			source;
		protected Point				center;

		/// <summary>
		/// 描画するテクスチャー
		/// </summary>
		public D3DTexture	D3DTexture{get{return d3DTexture;}}

		/// <summary>
		/// 描画範囲
		/// </summary>
		public Rectangle	Source{get{return source;}}

		/// <summary>
		/// 中心地点
		/// </summary>
		public Point		Center{get{return center;}}

		/// <summary>
		/// D3DChara クラスを初期化する
		/// </summary>
		/// <param name="texture">描画するテクスチャー</param>
		/// <param name="source">描画範囲</param>
		/// <param name="center">中心地点</param>
		public D3DChara(D3DTexture texture,Rectangle source,Point center)
		{
			this.d3DTexture	= texture;
			this.source		= source;
			this.center		= center;
		}

		/// <summary>
		/// 基本描画
		/// </summary>
		/// <param name="dest">
		/// 描画座標
		/// </param>
		public void Draw(Point dest)
		{
			// Every overload forwards source and center unchanged, so how the sprite is placed
			// around center is decided by D3DTexture.Draw.
			d3DTexture.Draw(source,center,dest);
		}

		/// <summary>
		/// 色を付けて描画する
		/// </summary>
		/// <param name="dest">描画座標</param>
		/// <param name="color">色</param>
		public void Draw(Point dest,int color)
		{
			d3DTexture.Draw(source,center,dest,color);
		}

		/// <summary>
		/// 拡大率及び、回転を行い、色を付けて描画する
		/// </summary>
		/// <param name="dest">描画座標</param>
		/// <param name="scaleX">拡大率 X</param>
		/// <param name="scaleY">拡大率 Y</param>
		/// <param name="angle">回転角度（ラジアン）</param>
		/// <param name="color">色</param>
		public void Draw(Point dest,double scaleX,double scaleY,double angle,int color)
		{
			d3DTexture.Draw(source,center,dest,scaleX,scaleY,angle,color);
		}
	}
}
