namespace Rentanix.GameSDK.Direct3D
{
	/// <summary>
	/// D3DDevice.UpdateBlendMode が切り替える合成方法です。
	/// </summary>
	public enum D3DBlendMode
	{
		AlphaBlend,
		AddBlend,
		AlphaAddBlend,
		Copy,
		MultiplyBlend,
		InvAddBlend
	}
}
