/*
 * Encrypts what is written and decrypts what is read with a byte mask that depends on the key and
 * on the byte's position in the stream, so the stream can be read or written from any position
 * after a Seek. Key 0 leaves the bytes as they are.
 */
using System.IO;

namespace Rentanix.GameSDK.Base.IO
{
	/// <summary>
	/// 暗号化されたファイルを読み書きするストリームです。
	/// </summary>
	public class CryptStream : Stream
	{
		/// <summary>
		/// 新しく作られる CryptStream が使う鍵です。
		/// </summary>
		public static int CryptKey = 0;

		private Stream stream;
		private int key;

		public CryptStream(Stream stream)
		{
			this.stream = stream;
			this.key = CryptKey;
		}

		private byte Mask(long position)
		{
			if (key == 0) return 0;
			uint x = (uint)key ^ (uint)(position * 2654435761L);
			x ^= x >> 15;
			x *= 0x2c1b3c6d;
			x ^= x >> 12;
			return (byte)x;
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			long position = stream.Position;
			int read = stream.Read(buffer, offset, count);
			for (int i = 0; i < read; i++)
			{
				buffer[offset + i] ^= Mask(position + i);
			}
			return read;
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			long position = stream.Position;
			byte[] data = new byte[count];
			for (int i = 0; i < count; i++)
			{
				data[i] = (byte)(buffer[offset + i] ^ Mask(position + i));
			}
			stream.Write(data, 0, count);
		}

		public override bool CanRead { get { return stream.CanRead; } }
		public override bool CanSeek { get { return stream.CanSeek; } }
		public override bool CanWrite { get { return stream.CanWrite; } }
		public override long Length { get { return stream.Length; } }
		public override long Position
		{
			get { return stream.Position; }
			set { stream.Position = value; }
		}
		public override long Seek(long offset, SeekOrigin origin)
		{
			return stream.Seek(offset, origin);
		}
		public override void SetLength(long value)
		{
			stream.SetLength(value);
		}
		public override void Flush()
		{
			stream.Flush();
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing) stream.Dispose();
			base.Dispose(disposing);
		}
	}
}
