// Stand-in for Managed DirectX 1.1 (Microsoft.DirectX.DirectSound), for running the game under Mono/Xvfb; no sound reaches a speaker.
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Microsoft.DirectX.DirectSound
{
	public enum CooperativeLevel { Normal = 1, Priority, WritePrimary }
	[Flags] public enum BufferPlayFlags { Default = 0, Looping = 1 }
	[Flags] public enum LockFlag { None = 0, FromWriteCursor = 1, EntireBuffer = 2 }
	public enum WaveFormatTag { Pcm = 1 }

	public struct WaveFormat
	{
		public WaveFormatTag FormatTag;
		public int SamplesPerSecond, AverageBytesPerSecond;
		public short Channels, BitsPerSample, BlockAlign;
	}

	public struct BufferStatus
	{
		public bool Playing { get; internal set; }
	}

	public class Device : IDisposable
	{
		public Device() { }
		/// <summary>
		/// This is ignored along with the owner window; unlike DirectSound, no cooperative level is
		/// set up.
		/// </summary>
		public void SetCooperativeLevel(Control owner, CooperativeLevel level) { }
		public void Dispose() { }
	}

	public class BufferDescription : IDisposable
	{
		public bool CanGetCurrentPosition, ControlFrequency, ControlPan, ControlVolume, GlobalFocus, ControlEffects;
		public int BufferBytes;
		public WaveFormat Format;

		public void Dispose() { }
	}

	/// <summary>Holds the sound's bytes; a play cursor moves with wall-clock time at the format's byte rate.</summary>
	public class SecondaryBuffer : IDisposable
	{
		byte[] data;
		WaveFormat format;
		bool looping;
		long startPosition;
		Stopwatch clock = new Stopwatch();

		/// <summary>Hundredths of a decibel, -10000..0; kept only.</summary>
		public int Volume { get; set; }
		/// <summary>-10000 (left) .. 10000 (right); kept only.</summary>
		public int Pan { get; set; }
		public WaveFormat Format { get { return format; } }

		public SecondaryBuffer(BufferDescription desc, Device parent)
		{
			format = desc.Format;
			data = new byte[desc.BufferBytes];
		}

		/// <summary>Reads a RIFF WAVE PCM stream; anything else throws ArgumentException.</summary>
		public SecondaryBuffer(Stream source, BufferDescription desc, Device parent)
		{
			try
			{
				BinaryReader r = new BinaryReader(source);
				string riff = Tag(r);
				r.ReadInt32();
				if (riff != "RIFF" || Tag(r) != "WAVE")
					throw new ArgumentException("Not a RIFF WAVE stream.");
				bool hasFormat = false;
				while (data == null)
				{
					string id = Tag(r);
					int size = r.ReadInt32();
					if (id == "fmt ")
					{
						format.FormatTag = (WaveFormatTag)r.ReadInt16();
						format.Channels = r.ReadInt16();
						format.SamplesPerSecond = r.ReadInt32();
						format.AverageBytesPerSecond = r.ReadInt32();
						format.BlockAlign = r.ReadInt16();
						format.BitsPerSample = r.ReadInt16();
						r.ReadBytes(size - 16 + (size & 1));
						hasFormat = true;
					}
					else if (id == "data")
					{
						data = r.ReadBytes(size);
						if (data.Length != size)
							throw new EndOfStreamException();
					}
					else
						r.ReadBytes(size + (size & 1));
				}
				if (!hasFormat || format.FormatTag != WaveFormatTag.Pcm)
					throw new ArgumentException("Not a PCM WAVE stream.");
			}
			catch (EndOfStreamException e)
			{
				throw new ArgumentException("Truncated WAVE stream.", e);
			}
		}

		static string Tag(BinaryReader r)
		{
			return Encoding.ASCII.GetString(r.ReadBytes(4));
		}

		/// <summary>Copies up to count bytes read from the stream to offset (wrapping at the end).</summary>
		public void Write(int bufferStartingLocation, Stream source, int count, LockFlag flags)
		{
			byte[] read = new byte[count];
			int n = 0, k;
			while (n < count && (k = source.Read(read, n, count - n)) > 0)
				n += k;
			for (int i = 0; i < n && data.Length > 0; i++)
				data[(bufferStartingLocation + i) % data.Length] = read[i];
		}

		/// <summary>The play cursor; a non-looping buffer that reached its end stops and rewinds.</summary>
		long Cursor()
		{
			if (!clock.IsRunning)
				return startPosition;
			long p = startPosition + (long)(clock.Elapsed.TotalSeconds * format.AverageBytesPerSecond);
			p -= p % Math.Max(1, (int)format.BlockAlign);
			if (p < data.Length)
				return p;
			if (looping && data.Length > 0)
				return p % data.Length;
			clock.Reset();
			startPosition = 0;
			return 0;
		}

		public int PlayPosition { get { return (int)Cursor(); } }

		public BufferStatus Status
		{
			get
			{
				Cursor();
				return new BufferStatus { Playing = clock.IsRunning };
			}
		}

		public void Play(int priority, BufferPlayFlags flags)
		{
			startPosition = Cursor();
			looping = (flags & BufferPlayFlags.Looping) != 0;
			clock.Restart();
		}

		public void Stop()
		{
			startPosition = Cursor();
			clock.Reset();
		}

		public void SetCurrentPosition(int newPosition)
		{
			startPosition = newPosition;
			if (clock.IsRunning)
				clock.Restart();
		}

		/// <summary>
		/// This only stops the cursor; the bytes stay and the buffer can still be played, while a
		/// disposed DirectSound buffer cannot be used.
		/// </summary>
		public void Dispose()
		{
			clock.Reset();
		}
	}
}
