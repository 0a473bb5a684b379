/*
 * Base of the SDK's sounds: the DirectSound buffer and its device, with pan (-1..1) and volume
 * (0..1, applied as hundredths of a decibel) kept across buffer changes.
 */
using System;
using Microsoft.DirectX.DirectSound;
using Rentanix.GameSDK.Base;

namespace Rentanix.GameSDK.DirectSound
{
	/// <summary>
	/// サウンド バッファの基本型です。
	/// </summary>
	public abstract class DSBuffer : DXResource
	{
		protected SecondaryBuffer buffer;
		protected DSDevice directSound;
		private double pan = 0.0;
		private double internalVolume = 1.0;

		/// <summary>
		/// 再生中かを取得します。
		/// </summary>
		public bool Playing
		{
			get { return buffer != null && buffer.Status.Playing; }
		}

		/// <summary>
		/// 定位（-1.0: 左 ～ 1.0: 右）
		/// </summary>
		public double Pan
		{
			get { return pan; }
			set
			{
				pan = value;
				if (buffer != null) buffer.Pan = (int)(Math.Min(Math.Max(pan, -1.0), 1.0) * 10000);
			}
		}

		/// <summary>
		/// フェードなどで使う音量（0.0 ～ 1.0）
		/// </summary>
		public double InternalVolume
		{
			get { return internalVolume; }
			set
			{
				internalVolume = value;
				if (buffer != null)
					buffer.Volume = (value <= 0.0001) ? -10000 : (int)Math.Min(0, 2000 * Math.Log10(value));
			}
		}

		/// <summary>
		/// PCM の WaveFormat を作成します。
		/// </summary>
		public static WaveFormat CreateWaveFormat(int samplesPerSecond, int channels, int bitsPerSample)
		{
			WaveFormat format = new WaveFormat();
			format.FormatTag = WaveFormatTag.Pcm;
			format.SamplesPerSecond = samplesPerSecond;
			format.Channels = (short)channels;
			format.BitsPerSample = (short)bitsPerSample;
			format.BlockAlign = (short)(channels * bitsPerSample / 8);
			format.AverageBytesPerSecond = samplesPerSecond * format.BlockAlign;
			return format;
		}
	}
}
