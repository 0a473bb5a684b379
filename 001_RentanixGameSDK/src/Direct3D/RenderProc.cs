namespace Rentanix.GameSDK.Direct3D
{
	/// <summary>
	/// D3DDevice.Render が描画中に呼び出す処理です。
	/// </summary>
	public delegate void RenderProc();
}
