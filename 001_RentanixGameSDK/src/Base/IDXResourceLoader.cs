namespace Rentanix.GameSDK.Base
{
	/// <summary>
	/// リソースを読み込むデバイスの型です。
	/// </summary>
	public interface IDXResourceLoader<T>
	{
		/// <summary>
		/// リソースを読み込み、同じインスタンスを返します。
		/// </summary>
		T LoadResource(T target);
	}
}
