/*
 * A 32-bit ARGB colour value as Direct3D takes it. Multiplying two colours multiplies them
 * channel by channel (x * y / 255).
 */
using System.Drawing;

namespace Rentanix.GameSDK.Direct3D
{
	/// <summary>
	/// ARGB の色を表します。
	/// </summary>
	public struct Argb
	{
		public static readonly Argb White = new Argb(Color.White.ToArgb());
		public static readonly Argb Black = new Argb(Color.Black.ToArgb());
		public static readonly Argb Red = new Argb(Color.Red.ToArgb());
		public static readonly Argb Blue = new Argb(Color.Blue.ToArgb());
		public static readonly Argb Yellow = new Argb(Color.Yellow.ToArgb());
		public static readonly Argb LightGreen = new Argb(Color.LightGreen.ToArgb());
		public static readonly Argb Gray = new Argb(Color.Gray.ToArgb());
		public static readonly Argb DarkGray = new Argb(Color.DarkGray.ToArgb());
		public static readonly Argb LightGray = new Argb(Color.LightGray.ToArgb());

		private int value;

		public Argb(int argb)
		{
			this.value = argb;
		}

		/// <summary>
		/// 不透明度（0～255）を取得します。
		/// </summary>
		public int A
		{
			get { return (value >> 24) & 0xff; }
		}

		/// <summary>
		/// 不透明度を置き換えた色を返します。
		/// </summary>
		public Argb SetAlpha(int alpha)
		{
			return new Argb((value & 0xffffff) | ((alpha & 0xff) << 24));
		}

		public static Argb operator *(Argb x, Argb y)
		{
			int result = 0;
			for (int shift = 0; shift < 32; shift += 8)
			{
				result |= (((x.value >> shift) & 0xff) * ((y.value >> shift) & 0xff) / 255) << shift;
			}
			return new Argb(result);
		}

		public static explicit operator int(Argb color)
		{
			return color.value;
		}

		public static explicit operator Color(Argb color)
		{
			return Color.FromArgb(color.value);
		}
	}
}
