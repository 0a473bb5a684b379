/*
 * Wraps one sound file as a DirectSound secondary buffer held wholly in memory. The constructor
 * only records the path; Load decodes the file once, trying WAVE first and then OGG, and registers
 * the object with the device. All play, loop, stop and position members use the buffer field
 * inherited from DSBuffer, so they require a successful Load and no Release since then. Every play
 * call goes through Stop, which rewinds to sample 0, so playback always starts at the beginning.
 */
using System;
using System.IO;

using Microsoft.DirectX.DirectSound;


using Rentanix.GameSDK.Base.IO;
using Rentanix.Audio;

namespace Rentanix.GameSDK.DirectSound
{
	/// <summary>
	/// このクラスのインスタンスを使うことで、 DirectSound が保持する持続的なサウンド バッファの
	/// 再生ができます。
	/// </summary>
	/// <remarks>
	/// このクラスは、 読み込みの時点でサウンド バッファをメモリに保持します。そのほかに、
	/// <see cref="DSBuffer"/> クラスで定義されているプロパティおよびメソッドが使用できます。
	/// </remarks>
	public class DSSound : DSBuffer
	{
		// ファイル名
		private string path;
	
		/// <summary>
		/// 指定したファイルから読み込むサウンドを作成します。
		/// 実際の読み込みは <see cref="Load"/> で行います。
		/// </summary>
		/// <param name="path"> 読み込む音声ファイルへのパス </param>
		public DSSound(string path)
		{
			this.path = path;
		}
		
		/// <summary>
		/// ファイルを読み込んでサウンド バッファをメモリに保持し、
		/// デバイスにリソースとして登録します。
		/// </summary>
		/// <param name="directSound"> 使用する DirectSound デバイス </param>
		/// <exception cref="System.ArgumentException"> WAVE としても OGG としても読み込めない場合にスローされます。
		/// </exception>
		public void Load(DSDevice directSound)
		{
			// 同期
			lock (this)
			{
				// A second Load on a loaded sound returns at once and keeps the first device and
				// buffer.
				if (buffer != null)
				{
					return;
				}
				// Stored before decoding because both open helpers read directSound.Device.
				this.directSound = directSound;
				
				// ファイルを開いてみる
				// WAVE ？
				try
				{
					// Only an ArgumentException from the WAVE attempt leads to the OGG attempt;
					// any other exception leaves Load at once.
					OpenWaveStream(path);
				}
				catch (ArgumentException)
				{
					// OGG ？
					try
					{
						OpenOggStream(path);
					}
					catch (Exception e)
					{
						// Any failure of the OGG attempt, whatever its type, becomes an
						// ArgumentException with the original as inner exception, and the resource
						// is then not registered.
						throw new ArgumentException("読めない形式っぽいです。", e);
					}
				}
				
				// リソースを登録
				directSound.AssociateResource(this);
			}
		}
		
		/// <summary>
		/// WAVE ファイルを開いて、 buffer を作成し読み込みます。
		/// </summary>
		/// <param name="path"> 読み込む WAVE ファイルへのパス </param>
		/// <exception cref="System.ArgumentException"> WAVE ファイルとして読み込めない場合にスローされる
		/// </exception>
		private void OpenWaveStream(string path)
		{
			// バッファの設定
			using (BufferDescription buffer_desc = new BufferDescription())
			{
				using (Stream stream = FileIO.Open(path))
				{
					// The same control flags are set on both paths, so the DSBuffer members behave
					// alike for WAVE and OGG sounds.
					buffer_desc.CanGetCurrentPosition = true;
					buffer_desc.ControlFrequency = true;
					buffer_desc.ControlPan = true;
					buffer_desc.ControlVolume = true;
					buffer_desc.GlobalFocus = true;
					buffer_desc.ControlEffects = true;
					
					buffer = new SecondaryBuffer(stream, buffer_desc, directSound.Device);
				}
			}
		}
		
		/// <summary>
		/// OGG ファイルを開いて、 buffer を作成し読み込みます。
		/// </summary>
		/// <param name="path"> 読み込む OGG ファイルへのパス </param>
		/// <exception cref="System.ArgumentException"> OGG ファイルとして読み込めない場合にスローされる
		/// </exception>
		private void OpenOggStream(string path)
		{
			// バッファの設定
			using (BufferDescription buffer_desc = new BufferDescription())
			{
				using (OggDecodeStream stream = new OggDecodeStream(FileIO.Open(path)))
				{
					buffer_desc.CanGetCurrentPosition = true;
					buffer_desc.ControlFrequency = true;
					buffer_desc.ControlPan = true;
					buffer_desc.ControlVolume = true;
					buffer_desc.GlobalFocus = true;
					buffer_desc.ControlEffects = true;
					// Unlike the WAVE path, the format comes from the decoder's rate, channel
					// count and sample width, not from a file header.
					buffer_desc.Format = DSBuffer.CreateWaveFormat(
						stream.SamplesPerSecond,
						stream.Channels,
						stream.BitsPerSample);
					// The buffer holds the decoded length but at least 65536 bytes; a 20000-byte
					// sound still gets a 65536-byte buffer.
					buffer_desc.BufferBytes = Math.Max((int)stream.Length, 65536);

					buffer = new SecondaryBuffer(buffer_desc, directSound.Device);
					buffer.Write(0, stream, buffer_desc.BufferBytes, LockFlag.None);
				}
			}
		}
		
		/// <summary>
		/// 現在の再生位置を ミリ秒　で取得または設定します。
		/// </summary>
		public double PlayPositionTime
		{
			get
			{
				// Converts the byte offset to milliseconds: at 176400 bytes per second, offset
				// 88200 gives 500 ms.
				return buffer.PlayPosition * 1000.0
					/ buffer.Format.AverageBytesPerSecond;
			}
			set
			{
				// The inverse conversion, truncated to int: 250 ms at 176400 bytes per second sets
				// offset 44100.
				buffer.SetCurrentPosition((int)(value
					* buffer.Format.AverageBytesPerSecond / 1000.0));
			}
		}
		
		/// <summary>
		/// 現在の再生位置を サンプリング数　で取得または設定します。
		/// </summary>
		public long PlayPositionSample
		{
			get
			{
				// BlockAlign is the bytes of one frame across all channels, so for 16-bit stereo
				// (4 bytes) offset 88200 gives sample 22050.
				return buffer.PlayPosition / buffer.Format.BlockAlign;
			}
			set
			{
				// value is cast to int before the multiply by BlockAlign.
				buffer.SetCurrentPosition((int)value * buffer.Format.BlockAlign);
			}
		}
		
		/// <summary>
		/// 現在このサウンド バッファが再生中でない場合、バッファを先頭から再生します。
		/// 再生中の場合はそのままにします。
		/// </summary>
		public void PlayOnce()
		{
			if (!Playing)
			{
				Play();
			}
		}
		
		/// <summary>
		/// このサウンド バッファを先頭から再生します。
		/// </summary>
		public void Play()
		{
			// Stopping and rewinding first makes a sound that is already playing restart from the
			// beginning instead of carrying on.
			Stop();
			buffer.Play(0, BufferPlayFlags.Default);
		}

		/// <summary>
		/// このサウンド バッファをループ再生します。
		/// </summary>
		public void PlayLooping()
		{
			Stop();
			// Plays until Stop, Play or Release is called.
			buffer.Play(0, BufferPlayFlags.Looping);
		}

		/// <summary>
		/// このサウンド バッファの再生を停止し、再生位置を先頭に戻します。
		/// </summary>
		public void Stop()
		{
			buffer.Stop();
			PlayPositionSample = 0;
		}
		
		/// <summary>
		/// サウンド バッファを解放します。
		/// </summary>
		protected override void Release()
		{
			if (buffer != null)
			{
				// 解放
				try
				{
					// Any exception from stopping or disposing is swallowed; if one occurs, buffer
					// keeps its reference. After a normal release the null lets Load run again.
					buffer.Stop();
					buffer.Dispose();
					buffer = null;
				}
				catch {}
			}
		}
	}
}
