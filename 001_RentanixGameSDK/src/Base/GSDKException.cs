using System;

namespace Rentanix.GameSDK.Base
{
	/// <summary>
	/// GSDK の処理で発生した例外です。
	/// </summary>
	public class GSDKException : Exception
	{
		public GSDKException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
