using System;

namespace Rentanix.GameSDK.Util
{
	/// <summary>
	/// xorshift による乱数生成器です。
	/// </summary>
	public class XSRandom
	{
		private uint x = 123456789, y = 362436069, z = 521288629, w;

		public XSRandom()
		{
			w = (uint)Environment.TickCount;
		}

		/// <summary>
		/// 0 以上 max 未満の乱数を返します。
		/// </summary>
		public int Next(int max)
		{
			uint t = x ^ (x << 11);
			x = y; y = z; z = w;
			w = w ^ (w >> 19) ^ (t ^ (t >> 8));
			return (int)(w % (uint)max);
		}
	}
}
