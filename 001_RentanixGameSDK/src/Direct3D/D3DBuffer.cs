/*
 * Wraps a render-target texture whose size is fixed at construction and which is built on a
 * D3DDevice by Create, either directly or through Load. The texture lives in the default pool, so
 * it is disposed on device loss and rebuilt at the same size on reset. Release detaches those
 * handlers before the base release.
 */
using System;
using Microsoft.DirectX.Direct3D;

namespace Rentanix.GameSDK.Direct3D {
	/// <summary>
	/// D3DTextureをレンダリング先とする
	/// </summary>
	public class D3DBuffer : D3DTexture {
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="width">幅</param>
		/// <param name="height">高さ</param>
		public D3DBuffer(int width, int height) {
			this.size	= new System.Drawing.Size(width, height);
		}
		/// <summary>
		/// デバイスリセットに対応したレンダリング先を作る
		/// </summary>
		/// <param name="d3d">D3DDevice</param>
		public void Create(D3DDevice d3d){
			this.direct3D	= d3d;

			// A single mip level with Usage.RenderTarget lets the texture be drawn into, and
			// A8R8G8B8 keeps an alpha channel.
			this.texture	= new Texture(this.direct3D.Device, size.Width, size.Height, 1, Usage.RenderTarget, Format.A8R8G8B8, Pool.Default);
			this.direct3D.AssociateResource(this);
			// Removing both handlers before adding them keeps one subscription each when Create
			// runs again on the same object.
			this.direct3D.Device.DeviceReset	-= new EventHandler(this.Device_DeviceReset);
			this.direct3D.Device.DeviceLost		-= new EventHandler(this.Device_DeviceLost);
			this.direct3D.Device.DeviceReset	+= new EventHandler(this.Device_DeviceReset);
			this.direct3D.Device.DeviceLost		+= new EventHandler(this.Device_DeviceLost);
		}

		// デバイス内部のイベント処理用 ///////////////////////////
		/// <summary>
		/// デバイスロスト時の処理
		/// </summary>
		private void Device_DeviceLost(object sender, EventArgs e){
			if(this.texture != null){
				this.texture.Dispose();
			}
		}
		/// <summary>
		/// デバイス復帰時の処理
		/// </summary>
		private void Device_DeviceReset(object sender, EventArgs e){
			// Uses the same arguments as Create, so size and format survive a reset.
			this.texture = new Texture(this.direct3D.Device, size.Width, size.Height, 1, Usage.RenderTarget, Format.A8R8G8B8, Pool.Default);
		}
		///////////////////////////////////////////////////////////

		/// <summary>
		/// 親クラスメソッドのオーバーライド
		/// 実際にはCreate()を呼ぶ
		/// </summary>
		/// <param name="d3d">D3DDevice</param>
		public override void Load(D3DDevice d3d){
			this.Create(d3d);
		}
		/// <summary>
		/// リソースセッションとの関連付けを解除して、リソースを解放する
		/// </summary>
		protected override void Release(){
			// Any exception from unsubscribing or from the base release is swallowed.
			try {
				this.direct3D.Device.DeviceReset	-= new EventHandler(this.Device_DeviceReset);
				this.direct3D.Device.DeviceLost		-= new EventHandler(this.Device_DeviceLost);
				base.Release();
			} catch {}
		}
	}
}
