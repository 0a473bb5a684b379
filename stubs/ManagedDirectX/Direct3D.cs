// Stand-in for Managed DirectX 1.1 (Microsoft.DirectX.Direct3D and its D3DX part), for running the game under Mono/Xvfb.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using GdiMatrix = System.Drawing.Drawing2D.Matrix;
using MatrixOrder = System.Drawing.Drawing2D.MatrixOrder;

namespace Microsoft.DirectX.Direct3D
{
	public enum DeviceType { Hardware = 1, Reference, Software }
	[Flags] public enum CreateFlags { MultiThreaded = 4, PureDevice = 16, SoftwareVertexProcessing = 32, HardwareVertexProcessing = 64 }
	public enum Format { Unknown, R8G8B8, A8R8G8B8, X8R8G8B8, R5G6B5, X1R5G5B5, X4R4G4B4, X8B8G8R8, G8R8G8B8 }
	public enum SwapEffect { Discard = 1, Flip, Copy }
	public enum DepthFormat { Unknown, D16 }
	public enum PresentInterval { Default, Immediate }
	[Flags] public enum ClearFlags { Target = 1, ZBuffer = 2, Stencil = 4 }
	public enum BackBufferType { Mono }
	[Flags] public enum Usage { None = 0, RenderTarget = 1 }
	public enum Pool { Default, Managed, SystemMemory }
	[Flags] public enum Filter { None = 1, Point = 2, Linear = 3 }
	[Flags] public enum SpriteFlags { None = 0, AlphaBlend = 16 }
	public enum BlendOperation { Add = 1, Subtract, RevSubtract, Min, Max }
	public enum Blend { Zero = 1, One, SourceColor, InvSourceColor, SourceAlpha, InvSourceAlpha, DestinationAlpha, InvDestinationAlpha, DestinationColor, InvDestinationColor }
	public enum ResultCode { DeviceLost = unchecked((int)0x88760868), DeviceNotReset = unchecked((int)0x88760869) }
	public enum FontWeight { Normal = 400, Bold = 700 }
	public enum CharacterSet { Default = 1 }
	public enum Precision { Default, ScreenOutline = 9 }
	public enum FontQuality { Default, AntiAliased = 4 }
	public enum PitchAndFamily { DefaultPitch }

	public class InvalidCallException : DirectXException
	{
		public InvalidCallException() { }
		public InvalidCallException(string message) : base(message) { }
	}

	public class DeviceLostException : DirectXException { }

	public class PresentParameters : ICloneable
	{
		public bool Windowed, EnableAutoDepthStencil;
		public SwapEffect SwapEffect;
		public DepthFormat AutoDepthStencilFormat;
		public int BackBufferWidth, BackBufferHeight, FullScreenRefreshRateInHz;
		public Format BackBufferFormat;
		public PresentInterval PresentationInterval;

		public object Clone() { return MemberwiseClone(); }
	}

	public struct Viewport
	{
		public int X, Y, Width, Height;
		public float MinZ, MaxZ;
	}

	public struct SurfaceDescription
	{
		public int Width, Height;
	}

	public struct FontDescription
	{
		public int Height;
		public string FaceName;
	}

	/// <summary>One hardware adapter with hardware T&amp;L.</summary>
	public class DeviceCaps
	{
		public bool SupportsHardwareTransformAndLight { get { return true; } }
		public bool SupportsPureDevice { get { return true; } }
	}

	public struct Caps
	{
		public DeviceCaps DeviceCaps { get { return new DeviceCaps(); } }
	}

	public class AdapterInformation
	{
		public int Adapter { get { return 0; } }
	}

	public class AdapterListCollection
	{
		public AdapterInformation Default { get { return new AdapterInformation(); } }
	}

	public static class Manager
	{
		public static AdapterListCollection Adapters { get { return new AdapterListCollection(); } }
		public static Caps GetDeviceCaps(int adapter, DeviceType type) { return new Caps(); }
	}

	/// <summary>Render states are kept; drawing always alpha-blends.</summary>
	public class RenderStates
	{
		public bool ZBufferEnable, ZBufferWriteEnable, AlphaBlendEnable;
		public BlendOperation AlphaBlendOperation;
		public Blend SourceBlend, DestinationBlend;
	}

	public class Transforms
	{
		public Matrix World = Matrix.Identity;
	}

	/// <summary>A view of a bitmap (back buffer or texture); disposing it leaves the bitmap alone.</summary>
	public class Surface : IDisposable
	{
		internal Bitmap Bitmap;

		internal Surface(Bitmap bitmap) { Bitmap = bitmap; }
		public void Dispose() { }
	}

	/// <summary>Keeps a back buffer bitmap and draws into the current render target with System.Drawing.</summary>
	public class Device : IDisposable
	{
		const long TextureMemory = 256L * 1024 * 1024;
		Control control;
		PresentParameters presentParams;
		Bitmap backBuffer, target, graphicsTarget;
		Graphics graphics;
		Stopwatch clock = Stopwatch.StartNew();
		internal long TextureBytes;

		public Viewport Viewport;
		public RenderStates RenderState { get; } = new RenderStates();
		public Transforms Transform { get; } = new Transforms();
		public bool Disposed { get; private set; }
		public PresentParameters PresentationParameters { get { return presentParams; } }
		public int AvailableTextureMemory { get { return (int)(TextureMemory - Interlocked.Read(ref TextureBytes)); } }

		public event EventHandler DeviceLost, DeviceReset;
		// Never raised: the back buffer keeps its size when the window is resized.
		public event CancelEventHandler DeviceResizing { add { } remove { } }

		public Device(int adapter, DeviceType deviceType, Control renderWindow, CreateFlags behaviorFlags, params PresentParameters[] presentationParameters)
		{
			control = renderWindow;
			SetParameters(presentationParameters[0]);
		}

		void SetParameters(PresentParameters pp)
		{
			presentParams = (PresentParameters)pp.Clone();
			if (backBuffer == null || backBuffer.Width != pp.BackBufferWidth || backBuffer.Height != pp.BackBufferHeight)
			{
				if (backBuffer != null)
					backBuffer.Dispose();
				backBuffer = new Bitmap(pp.BackBufferWidth, pp.BackBufferHeight, PixelFormat.Format32bppRgb);
			}
			SetRenderTarget(0, new Surface(backBuffer));
		}

		public Surface GetBackBuffer(int swapChain, int backBufferIndex, BackBufferType type)
		{
			return new Surface(backBuffer);
		}

		/// <summary>Makes the surface the target of drawing; the viewport becomes the whole surface.</summary>
		public void SetRenderTarget(int index, Surface surface)
		{
			target = surface.Bitmap;
			Viewport = new Viewport { Width = target.Width, Height = target.Height, MaxZ = 1 };
		}

		/// <summary>
		/// The Graphics of the render target, clipped to the viewport, transformed by local then World (or
		/// by nothing if local is null). One is kept per target: making one per draw is slow in libgdiplus.
		/// </summary>
		internal Graphics BeginDraw(Matrix? local)
		{
			if (graphicsTarget != target)
			{
				if (graphics != null)
					graphics.Dispose();
				graphics = Graphics.FromImage(target);
				graphicsTarget = target;
			}
			Graphics g = graphics;
			g.ResetTransform();
			g.SetClip(new Rectangle(Viewport.X, Viewport.Y, Viewport.Width, Viewport.Height));
			if (local != null)
			{
				using (GdiMatrix m = ToGdi(local.Value))
				using (GdiMatrix w = ToGdi(Transform.World))
				{
					m.Multiply(w, MatrixOrder.Append);
					// A zero scale draws nothing, as on a device; GDI+ refuses such a transform.
					if (m.IsInvertible)
						g.Transform = m;
					else
						g.SetClip(Rectangle.Empty);
				}
			}
			return g;
		}

		static GdiMatrix ToGdi(Matrix m)
		{
			return new GdiMatrix(m.M11, m.M12, m.M21, m.M22, m.M41, m.M42);
		}

		public void Clear(ClearFlags flags, Color color, float zdepth, int stencil)
		{
			Clear(flags, color.ToArgb(), zdepth, stencil);
		}

		public void Clear(ClearFlags flags, int color, float zdepth, int stencil)
		{
			if ((flags & ClearFlags.Target) == 0)
				return;
			BeginDraw(null).Clear(Color.FromArgb(color));
		}

		public void BeginScene() { }
		public void EndScene() { }

		/// <summary>Copies the back buffer onto the window; PresentInterval.Default first waits for the next 1/60 s tick.</summary>
		public void Present()
		{
			if (presentParams.PresentationInterval == PresentInterval.Default)
			{
				long period = Stopwatch.Frequency / 60;
				long next = (clock.ElapsedTicks / period + 1) * period;
				while (clock.ElapsedTicks < next)
					Thread.Sleep(1);
			}
			if (control.IsDisposed || !control.IsHandleCreated)
				return;
			if (graphics != null)
				graphics.Flush();
			// A few rows at a time: libgdiplus sends larger images through MIT-SHM, whose completion
			// events make Mono's Application.DoEvents block for about a frame.
			int rows = Math.Max(1, 2000 / backBuffer.Width);
			using (Graphics g = control.CreateGraphics())
			{
				for (int y = 0; y < backBuffer.Height; y += rows)
				{
					Rectangle r = new Rectangle(0, y, backBuffer.Width, Math.Min(rows, backBuffer.Height - y));
					g.DrawImage(backBuffer, r, r, GraphicsUnit.Pixel);
				}
			}
		}

		/// <summary>Always ready.</summary>
		public bool CheckCooperativeLevel(out int result)
		{
			result = 0;
			return true;
		}

		public void Reset(params PresentParameters[] presentationParameters)
		{
			if (DeviceLost != null)
				DeviceLost(this, EventArgs.Empty);
			SetParameters(presentationParameters[0]);
			if (DeviceReset != null)
				DeviceReset(this, EventArgs.Empty);
		}

		public void Dispose()
		{
			if (graphics != null)
				graphics.Dispose();
			graphics = null;
			graphicsTarget = null;
			Disposed = true;
		}
	}

	/// <summary>A 32-bit ARGB bitmap; its bytes count against the device's texture memory while it lives.</summary>
	public class Texture : IDisposable
	{
		Device device;
		internal Bitmap Bitmap;
		/// <summary>Colour-modulated copies of regions, made once (drawing through a ColorMatrix is slow); none for render targets, whose pixels change.</summary>
		internal Dictionary<KeyValuePair<Rectangle, int>, Bitmap> Tinted = new Dictionary<KeyValuePair<Rectangle, int>, Bitmap>();

		public Texture(Device device, int width, int height, int numLevels, Usage usage, Format format, Pool pool)
			: this(device, new Bitmap(width, height, PixelFormat.Format32bppArgb))
		{
			Tinted = null;
		}

		public Texture(Device device, Bitmap image, Usage usage, Pool pool)
			: this(device, new Bitmap(image)) { }

		internal Texture(Device device, Bitmap bitmap)
		{
			this.device = device;
			Bitmap = bitmap;
			Interlocked.Add(ref device.TextureBytes, Bytes);
		}

		long Bytes { get { return 4L * Bitmap.Width * Bitmap.Height; } }

		public SurfaceDescription GetLevelDescription(int level)
		{
			return new SurfaceDescription { Width = Bitmap.Width, Height = Bitmap.Height };
		}

		public Surface GetSurfaceLevel(int level) { return new Surface(Bitmap); }

		internal void ClearTinted()
		{
			if (Tinted == null)
				return;
			foreach (Bitmap b in Tinted.Values)
				b.Dispose();
			Tinted.Clear();
		}

		public void Dispose()
		{
			if (Bitmap == null)
				return;
			Interlocked.Add(ref device.TextureBytes, -Bytes);
			ClearTinted();
			Bitmap.Dispose();
			Bitmap = null;
		}
	}

	public static class TextureLoader
	{
		/// <summary>Decodes the image; pixels equal to a non-zero colour key (ARGB) become transparent.</summary>
		public static Texture FromStream(Device device, Stream stream, int width, int height, int mipLevels, Usage usage, Format format, Pool pool, Filter filter, Filter mipFilter, int colorKey)
		{
			Bitmap bmp;
			using (Image img = Image.FromStream(stream))
				bmp = new Bitmap(img);
			if (colorKey != 0)
			{
				Rectangle all = new Rectangle(0, 0, bmp.Width, bmp.Height);
				BitmapData bd = bmp.LockBits(all, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
				int[] px = new int[bmp.Width * bmp.Height];
				for (int y = 0; y < bmp.Height; y++)
					Marshal.Copy(bd.Scan0 + y * bd.Stride, px, y * bmp.Width, bmp.Width);
				for (int i = 0; i < px.Length; i++)
					if (px[i] == colorKey)
						px[i] = 0;
				for (int y = 0; y < bmp.Height; y++)
					Marshal.Copy(px, y * bmp.Width, bd.Scan0 + y * bd.Stride, bmp.Width);
				bmp.UnlockBits(bd);
			}
			return new Texture(device, bmp);
		}
	}

	/// <summary>Draws at once (no batching) through Transform and the device's World transform.</summary>
	public class Sprite : IDisposable
	{
		Device device;
		public Matrix Transform = Matrix.Identity;

		public Sprite(Device device) { this.device = device; }

		public void Begin(SpriteFlags flags) { }
		public void End() { }
		public void Flush() { }
		public void Dispose() { }

		public void Draw(Texture srcTexture, Vector3 center, Vector3 position, int color)
		{
			Draw(srcTexture, Rectangle.Empty, center, position, color);
		}

		/// <summary>Draws the source rectangle (the whole texture if empty) so that center lands on position, modulated by color.</summary>
		public void Draw(Texture srcTexture, Rectangle srcRectangle, Vector3 center, Vector3 position, int color)
		{
			Bitmap bmp = srcTexture.Bitmap;
			if (srcRectangle.IsEmpty)
				srcRectangle = new Rectangle(0, 0, bmp.Width, bmp.Height);
			Graphics g = device.BeginDraw(Transform);
			g.TranslateTransform(position.X - center.X, position.Y - center.Y);
			if (srcRectangle.Width == 1 && srcRectangle.Height == 1)
			{
				// A single texel is a solid fill (libgdiplus would blur its scaled edges).
				using (Brush b = new SolidBrush(Modulate(bmp.GetPixel(srcRectangle.X, srcRectangle.Y), Color.FromArgb(color))))
					g.FillRectangle(b, 0, 0, 1, 1);
				return;
			}
			Rectangle dest = new Rectangle(0, 0, srcRectangle.Width, srcRectangle.Height);
			Bitmap tinted;
			if (color == -1 || srcTexture.Tinted == null)
			{
				using (ImageAttributes ia = Modulation(color))
					g.DrawImage(bmp, dest, srcRectangle.X, srcRectangle.Y, srcRectangle.Width, srcRectangle.Height, GraphicsUnit.Pixel, ia);
				return;
			}
			var key = new KeyValuePair<Rectangle, int>(srcRectangle, color);
			if (!srcTexture.Tinted.TryGetValue(key, out tinted))
			{
				if (srcTexture.Tinted.Count >= 4096)
					srcTexture.ClearTinted();
				tinted = new Bitmap(dest.Width, dest.Height, PixelFormat.Format32bppArgb);
				using (Graphics t = Graphics.FromImage(tinted))
				using (ImageAttributes ia = Modulation(color))
					t.DrawImage(bmp, dest, srcRectangle.X, srcRectangle.Y, srcRectangle.Width, srcRectangle.Height, GraphicsUnit.Pixel, ia);
				srcTexture.Tinted[key] = tinted;
			}
			g.DrawImage(tinted, dest);
		}

		static Color Modulate(Color p, Color c)
		{
			return Color.FromArgb(p.A * c.A / 255, p.R * c.R / 255, p.G * c.G / 255, p.B * c.B / 255);
		}

		/// <summary>Multiplies each ARGB channel by that of color / 255 (null for opaque white).</summary>
		static ImageAttributes Modulation(int color)
		{
			if (color == -1)
				return null;
			Color c = Color.FromArgb(color);
			ColorMatrix cm = new ColorMatrix();
			cm.Matrix00 = c.R / 255f;
			cm.Matrix11 = c.G / 255f;
			cm.Matrix22 = c.B / 255f;
			cm.Matrix33 = c.A / 255f;
			ImageAttributes ia = new ImageAttributes();
			ia.SetColorMatrix(cm);
			return ia;
		}
	}

	/// <summary>Draws text with System.Drawing in the face and pixel height given (a missing face falls back to the default font).</summary>
	public class Font : IDisposable
	{
		Device device;
		System.Drawing.Font font;
		FontQuality quality;
		StringFormat format = (StringFormat)StringFormat.GenericTypographic.Clone();

		public FontDescription Description { get; private set; }
		/// <summary>No GDI device context exists here.</summary>
		public IntPtr DeviceContext { get { return IntPtr.Zero; } }

		public Font(Device device, int height, int width, FontWeight weight, int mipLevels, bool italic, CharacterSet charSet, Precision outputPrecision, FontQuality quality, PitchAndFamily pitchAndFamily, string faceName)
		{
			this.device = device;
			this.quality = quality;
			FontStyle style = (weight >= FontWeight.Bold ? FontStyle.Bold : 0) | (italic ? FontStyle.Italic : 0);
			font = new System.Drawing.Font(faceName, height, style, GraphicsUnit.Pixel);
			if (font.Name != faceName) font = new System.Drawing.Font(FontFamily.GenericSansSerif, height, style, GraphicsUnit.Pixel);
			format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
			Description = new FontDescription { Height = height, FaceName = faceName };
		}

		public int DrawText(Sprite sprite, string text, Point pos, int color)
		{
			return Draw(sprite, text, pos.X, pos.Y, color);
		}

		/// <summary>With a null sprite the text is drawn in screen coordinates.</summary>
		public int DrawText(Sprite sprite, string text, int x, int y, Color color)
		{
			return Draw(sprite, text, x, y, color.ToArgb());
		}

		int Draw(Sprite sprite, string text, int x, int y, int color)
		{
			Graphics g = device.BeginDraw(sprite != null ? sprite.Transform : (Matrix?)null);
			using (Brush brush = new SolidBrush(Color.FromArgb(color)))
			{
				g.TextRenderingHint = quality == FontQuality.AntiAliased
					? System.Drawing.Text.TextRenderingHint.AntiAlias
					: System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
				g.DrawString(text, font, brush, x, y, format);
			}
			return Description.Height * text.Split('\n').Length;
		}

		public void PreloadText(string text) { }

		public void Dispose()
		{
			font.Dispose();
		}
	}
}
