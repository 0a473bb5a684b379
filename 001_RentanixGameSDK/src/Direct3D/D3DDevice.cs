/*
 * Creates a hardware Direct3D device for a window by trying back-buffer formats in order until one
 * works, then wraps each frame. Render clears the back buffer, opens a sprite batch, calls the
 * caller's draw procedure, closes the batch, draws the frame rate and presents. The blend mode,
 * viewport and world transform setters share the inRendering flag: mid-frame they flush or restart
 * the sprite batch, so sprites already queued are drawn with the old state. Before each frame
 * ActivateDevice waits out or resets a lost device. The lost and reset events release and
 * reacquire the cached back-buffer surface and the render targets.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DX = Microsoft.DirectX;
using D3D = Microsoft.DirectX.Direct3D;
using Rentanix.GameSDK.Base;

namespace Rentanix.GameSDK.Direct3D
{
	/// <summary>
	/// D3DDevice の概要の説明です。
	/// </summary>
	public class D3DDevice : DXResource, IDXResourceLoader< D3DTexture >, IDXResourceLoader< D3DFont >
	{
		//変数定義
		D3D.Device device;//Direct3D Device 本体
		/// <summary>
		/// Cached back-buffer surface that Render targets at the start of every frame; OnDeviceLost
		/// disposes it and OnDeviceReset fetches it again.
		/// </summary>
		D3D.Surface backbufferSurface;

		D3D.Sprite sprite;//スプライト表示機能オブジェクト
		Form mainForm;
		/// <summary>
		/// Size of the timestamp ring that CurrentRealFps averages over.
		/// </summary>
		const int fpsLogFrames = 100;
		bool showFps = true;
		D3DFont fpsFont;
		/// <summary>
		/// True only between sprite.Begin and sprite.End inside Render; the setters use it to
		/// decide whether the sprite batch must be flushed or restarted.
		/// </summary>
		bool inRendering;
		D3D.Texture[] renderTargets;
		D3D.Viewport fullscreenViewport;
		/// <summary>
		/// A 1x1 white texture; the fill methods draw it tinted with the sprite color to paint
		/// solid areas.
		/// </summary>
		D3D.Texture whiteTexture;

		/// <summary>
		/// Device本体を得る
		/// </summary>
		public D3D.Device Device
		{
			get { return device; }
		}
		public D3D.Sprite Sprite
		{
			get { return sprite; }
		}
		public D3D.PresentParameters PresentParams
		{
			// Returns a clone, so callers such as ChangeWindowMode can edit the parameters without
			// touching the device's own copy.
			get { return (D3D.PresentParameters)device.PresentationParameters.Clone(); }
		}

		/// <summary>
		/// ピクセルフォーマットを得る
		/// </summary>
		public D3D.Format ColorFormat
		{
			get { return PresentParams.BackBufferFormat; }
		}
		public Size ScreenSize
		{
			get { return new Size(PresentParams.BackBufferWidth, PresentParams.BackBufferHeight); }
		}
		public bool Fullscreen
		{
			get { return !PresentParams.Windowed; }
			set { ChangeWindowMode(value); }
		}

		/// <summary>
		/// Free texture memory measured right after creation; UsedTextureMemory subtracts the
		/// current free amount from this baseline.
		/// </summary>
		int videoMemory;
		public bool ShowCurrentFPS
		{
			get { return showFps; }
			set { showFps = value; }
		}
		int drawnFrames = 0;
		/// <summary>
		/// Ring of frame timestamps, indexed by drawnFrames modulo 100.
		/// </summary>
		double[] drawnTimeLog = new double[fpsLogFrames];
		/// <summary>
		/// Drawing runs before BeginScene and Drew after Present, once per frame; neither runs for
		/// a frame that ActivateDevice skips.
		/// </summary>
		public MethodInvoker Drawing, Drew;

		public D3DDevice(Form target, Size screenSize, bool fullScreen, bool waitVSync, bool color16bit)
		{
			Debug.WriteLine(">> Direct3Dを初期化しています...");
			this.mainForm = target;
			// The refresh rate is set only for fullscreen, because windowed mode needs 0. With
			// vsync wanted, the Default interval waits for the vertical retrace; otherwise
			// Immediate presents at once.
			D3D.PresentParameters pp = new D3D.PresentParameters()
			{
				Windowed = !fullScreen,
				SwapEffect = D3D.SwapEffect.Discard,
				AutoDepthStencilFormat = D3D.DepthFormat.D16,
				EnableAutoDepthStencil = true,
				BackBufferHeight = screenSize.Height,
				BackBufferWidth = screenSize.Width,
				PresentationInterval = (waitVSync) ? D3D.PresentInterval.Default : D3D.PresentInterval.Immediate,
				FullScreenRefreshRateInHz = (fullScreen) ? 60 : 0,
			};
			// Formats are tried in this order by InitializeD3Dinner, and the first device creation
			// that succeeds wins; Unknown is the last try.
			D3D.Format[] modelist;
			if (!color16bit)
			{
				modelist = new D3D.Format[] { 
					D3D.Format.X8R8G8B8,
					D3D.Format.X8B8G8R8,
					D3D.Format.R8G8B8,
					D3D.Format.G8R8G8B8,
					D3D.Format.Unknown,//最終手段
				};
			}
			else
			{
				modelist = new D3D.Format[] 
				{ 
					D3D.Format.R5G6B5,
					D3D.Format.X1R5G5B5,//16ビット
					D3D.Format.X4R4G4B4,
					D3D.Format.Unknown,//最終手段
				};
			}
			// Afterwards device is set, or a GSDKException has already left the constructor.
			InitializeD3D(pp, target, modelist);
			videoMemory = device.AvailableTextureMemory;

			if (!fullScreen)
			{
				Cursor.Show();
			}
			else
			{
				Cursor.Hide();
			}

			device.DeviceReset += new EventHandler(OnDeviceReset);
			device.DeviceLost += new EventHandler(OnDeviceLost);
			// Cancelling DeviceResizing stops the device from resetting itself when the window is
			// resized, so the back buffer keeps the size given here.
			device.DeviceResizing += new System.ComponentModel.CancelEventHandler((sender, e) => { e.Cancel = true; });
			device.Clear(D3D.ClearFlags.Target, System.Drawing.Color.Black, 1F, 0);
			// Depth testing is off, so sprites simply layer in the order they are drawn.
			device.RenderState.ZBufferEnable = false;
			device.RenderState.ZBufferWriteEnable = false;
			device.RenderState.AlphaBlendEnable = true;
			device.Transform.World = DX.Matrix.Identity;

			renderTargets = new D3D.Texture[2];
			renderTargets[0] = new D3D.Texture(device, screenSize.Width, screenSize.Height, 1, D3D.Usage.RenderTarget, D3D.Format.A8R8G8B8, D3D.Pool.Default);
			renderTargets[1] = new D3D.Texture(device, screenSize.Width, screenSize.Height, 1, D3D.Usage.RenderTarget, D3D.Format.A8R8G8B8, D3D.Pool.Default);
			backbufferSurface = device.GetBackBuffer(0, 0, D3D.BackBufferType.Mono);

			Bitmap bmp = new Bitmap(1, 1);
			bmp.SetPixel(0, 0, (Color)Argb.White);
			whiteTexture = new D3D.Texture(device, bmp, 0, D3D.Pool.Managed);
			bmp.Dispose();

			sprite = new D3D.Sprite(device);
			fpsFont = new D3DFont("ＭＳ ゴシック", 15, false);
			fpsFont.Load(this);

			// Viewport covering the whole back buffer; it is restored at the start and end of
			// every frame.
			fullscreenViewport = new D3D.Viewport();
			fullscreenViewport.X = 0;
			fullscreenViewport.Y = 0;
			fullscreenViewport.Width = ScreenSize.Width;
			fullscreenViewport.Height = screenSize.Height;
			fullscreenViewport.MinZ = 0.0f;
			fullscreenViewport.MaxZ = 1.0f;


			Debug.WriteLine(">>  - うまくいきました.");
			Debug.WriteLine(">>  - 使用可能Textureメモリ: " + (device.AvailableTextureMemory / 1024) + "KB");
		}
		/// <summary>
		/// 使用可能Textureメモリ(KB)
		/// </summary>
		public int AvailableTextureMemory { get { return device.AvailableTextureMemory / 1024; } }
		public int UsedTextureMemory { get { return (videoMemory - device.AvailableTextureMemory) / 1024; } }

		/// <summary>
		/// Direct3Dデバイスを初期化する
		/// </summary>
		void InitializeD3D(D3D.PresentParameters presentParams, Control target, D3D.Format[] candidate)
		{
			try
			{
				int adapterOrdinal = D3D.Manager.Adapters.Default.Adapter;
				D3D.Caps caps = D3D.Manager.GetDeviceCaps(adapterOrdinal, D3D.DeviceType.Hardware);
				// Vertex processing follows the caps: hardware T&L gives HardwareVertexProcessing,
				// plus PureDevice when supported; otherwise software processing is used.
				// MultiThreaded is set in both cases.
				D3D.CreateFlags flag = D3D.CreateFlags.SoftwareVertexProcessing | D3D.CreateFlags.MultiThreaded;
				if (caps.DeviceCaps.SupportsHardwareTransformAndLight)
				{
					flag = D3D.CreateFlags.HardwareVertexProcessing | D3D.CreateFlags.MultiThreaded;
					if (caps.DeviceCaps.SupportsPureDevice)
						flag |= D3D.CreateFlags.PureDevice;
				}
				InitializeD3Dinner(0, D3D.DeviceType.Hardware, target, flag, presentParams, candidate);
			}
			catch (GSDKException)
			{
				// If every format failed with the first flags, the whole list is tried again with
				// plain software vertex processing; a second failure propagates to the caller.
				InitializeD3Dinner(0, D3D.DeviceType.Hardware, target, D3D.CreateFlags.SoftwareVertexProcessing, presentParams, candidate);
			}
		}
		/// <summary>
		/// Recursive: nestLevel indexes candidate, and each DirectXException moves on to the next
		/// format. After the last one it throws a GSDKException wrapping the last error. With the
		/// 16-bit list that means at most four attempts per flag set.
		/// </summary>
		void InitializeD3Dinner(int nestLevel, D3D.DeviceType type, Control target, D3D.CreateFlags flag, D3D.PresentParameters presentParams, D3D.Format[] candidate)
		{
			try
			{
				// presentParams is changed in place, so after success it holds the format that
				// worked.
				presentParams.BackBufferFormat = candidate[nestLevel];
				Debug.Write(">>  - モード[" + type + "Rasterizer, " + flag + ", " + candidate[nestLevel] + "]をテスト中...");
				device = new D3D.Device(0, type, target, flag, new D3D.PresentParameters[] { presentParams });
				Debug.WriteLine(" 成功しました.");
			}
			catch (DX.DirectXException e)
			{
				Debug.WriteLine(" 失敗しました.");
				if (++nestLevel < candidate.Length)
				{
					InitializeD3Dinner(nestLevel, type, target, flag, presentParams, candidate);
				}
				else
				{
					Debug.Write(">>  - もう試せるモードがありません……。");
					throw new GSDKException("Direct3Dの初期化に失敗しました。ヴィデオカードが対応していないか、PresentParametersの指定がおかしいかもです。", e);
				}
			}
		}
		/// <summary>
		/// FPSを得る
		/// </summary>
		public double CurrentRealFps
		{
			get
			{
				int allframe = drawnTimeLog.Length;
				// Returns 0 until the ring has been filled once, i.e. for the first 100 frames.
				if (drawnFrames < allframe) return 0.0;
				// The newest timestamp is at (drawnFrames-1)%100 and the oldest still kept at
				// drawnFrames%100. Their difference spans 99 intervals, so divided by 99 it gives the
				// mean interval, and 1000 over that is the rate. Example: a difference of 1650 gives
				// 16.67, and 1000/16.67 ≈ 60.
				return 1000.0 / ((drawnTimeLog[(allframe + drawnFrames - 1) % allframe] - drawnTimeLog[(allframe + drawnFrames) % allframe]) / (allframe - 1));
			}
		}

		/// <summary>
		/// 描画を開始する
		/// </summary>
		public void Render(RenderProc drawer)
		{
			if (device == null || device.Disposed)
				throw new D3D.InvalidCallException("デバイスの用意ができていません。");
			// A lost device or a failed reset skips the whole frame, including the callbacks and
			// the timestamp.
			if (!ActivateDevice())
				return;
			if (Drawing != null)
				Drawing.Invoke();

			device.BeginScene();

			device.SetRenderTarget(0, backbufferSurface);
			device.Viewport = fullscreenViewport;
			device.Transform.World = DX.Matrix.Identity;
			device.Clear(D3D.ClearFlags.Target, System.Drawing.Color.Black, 1F, 0);
			// Setting BlendMode only records the mode; device blend states change when
			// UpdateBlendMode is called.
			BlendMode = D3DBlendMode.AlphaBlend;
			WorldTransform = DX.Matrix.Identity;
			sprite.Transform = DX.Matrix.Identity;
			sprite.Begin(D3D.SpriteFlags.AlphaBlend);
			currentBlendOperation = D3DBlendMode.AlphaBlend;
			// From here until sprite.End, state changes must flush or restart the batch.
			inRendering = true;

			//描画コール
			if (drawer != null) drawer();

			inRendering = false;
			sprite.End();

			device.Viewport = fullscreenViewport;
			device.Transform.World = DX.Matrix.Identity;
			// Copy disables alpha blending for the frame-rate text; inRendering is already false,
			// so UpdateBlendMode does not flush.
			BlendMode = D3DBlendMode.Copy;
			UpdateBlendMode();


			if (showFps)
			{
				string str = "FPS:" + CurrentRealFps.ToString("0.00");
				// Blue text one pixel down and right under the white text gives it a shadow.
				fpsFont.Font.DrawText(null, str, 1, 1, Color.Blue);
				fpsFont.Font.DrawText(null, str, 0, 0, Color.White);
			}

			device.EndScene();
			try
			{
				// A DeviceLostException from Present is swallowed; recovery happens in the next
				// frame's ActivateDevice.
				device.Present();
			}
			catch (D3D.DeviceLostException) { }

			if (Drew != null)
				Drew.Invoke();

			// Records the timestamp only after a completed frame, and advances the frame count.
			drawnTimeLog[drawnFrames++ % drawnTimeLog.Length] = PCTimer.GetTimeDouble();
		}

		/// <summary>
		/// デバイスを現在のフォームサイズにあわせる
		/// </summary>
		/// <returns></returns>
		bool ActivateDevice()
		{
			// Returns false when the frame should be skipped. DeviceLost cannot be reset yet, so
			// it sleeps 10 ms rather than spin. DeviceNotReset restores the client size and resets
			// with the current parameters, returning false if Reset throws. Any other result
			// counts as ready.
			int result;
			if (!device.CheckCooperativeLevel(out result))
			{
				if (result == (int)D3D.ResultCode.DeviceLost)
				{
					mainForm.ClientSize = ScreenSize;
					System.Threading.Thread.Sleep(10);
					return false;
				}
				else if (result == (int)D3D.ResultCode.DeviceNotReset)
				{
					try
					{
						mainForm.ClientSize = ScreenSize;
						Device.Reset(new D3D.PresentParameters[] { PresentParams });
					}
					catch
					{
						return false;
					}
					return true;
				}
			}
			return true;
		}

		void OnDeviceLost(object sender, EventArgs e)
		{
			// The back-buffer reference and the default-pool render targets are released here so
			// they do not stay alive across the device reset.
			backbufferSurface.Dispose();
			foreach (D3D.Texture t in renderTargets) t.Dispose();
		}
		void OnDeviceReset(object sender, EventArgs e)
		{
			backbufferSurface = device.GetBackBuffer(0, 0, D3D.BackBufferType.Mono);
			for (int i = 0; i < renderTargets.Length; i++)
				renderTargets[i] = new D3D.Texture(device, ScreenSize.Width, ScreenSize.Height, 1, D3D.Usage.RenderTarget, D3D.Format.A8R8G8B8, D3D.Pool.Default);
		}

		/// <summary>
		/// ウィンドウモードの変更
		/// </summary>

		public void ChangeWindowMode(bool fullScreen)
		{
			// Starting from the cloned parameters keeps size and format, and changes only the
			// windowed flag and refresh rate; exceptions from Reset reach the caller.
			D3D.PresentParameters pp = PresentParams;
			pp.Windowed = !fullScreen;
			pp.FullScreenRefreshRateInHz = (fullScreen) ? 60 : 0;

			Debug.Write(">> スクリーンモードを変更しています...");
			mainForm.ClientSize = ScreenSize;
			Device.Reset(new D3D.PresentParameters[] { pp });
			Debug.WriteLine(" 成功しました.");
			if (fullScreen)
				Cursor.Hide();
			else
				Cursor.Show();
		}

		#region ブレンドモード
		/// <summary>
		/// The mode last applied to the device, so UpdateBlendMode can skip redundant changes;
		/// sprite.Begin applies AlphaBlend itself, so each Begin sets it to AlphaBlend.
		/// </summary>
		D3DBlendMode currentBlendOperation = D3DBlendMode.Copy;
		public void UpdateBlendMode()
		{
			if (currentBlendOperation == blendOperation) return;
			// Flushing first draws the already queued sprites with the old blend state.
			if (inRendering) sprite.Flush();
			currentBlendOperation = blendOperation;
			switch (blendOperation)
			{
				case D3DBlendMode.AlphaBlend:
					device.RenderState.AlphaBlendEnable = true;
					device.RenderState.AlphaBlendOperation = D3D.BlendOperation.Add;
					device.RenderState.SourceBlend = D3D.Blend.SourceAlpha;
					device.RenderState.DestinationBlend = D3D.Blend.InvSourceAlpha;
					break;
				case D3DBlendMode.AddBlend:
					device.RenderState.AlphaBlendEnable = true;
					device.RenderState.AlphaBlendOperation = D3D.BlendOperation.Add;
					// Source and destination both with factor One add colors, so overlaps get
					// brighter.
					device.RenderState.SourceBlend = D3D.Blend.One;
					device.RenderState.DestinationBlend = D3D.Blend.One;
					break;
				case D3DBlendMode.AlphaAddBlend:
					device.RenderState.AlphaBlendEnable = true;
					device.RenderState.AlphaBlendOperation = D3D.BlendOperation.Add;
					device.RenderState.SourceBlend = D3D.Blend.SourceAlpha;
					device.RenderState.DestinationBlend = D3D.Blend.One;
					break;
				case D3DBlendMode.Copy:
					device.RenderState.AlphaBlendEnable = false;
					device.RenderState.AlphaBlendOperation = D3D.BlendOperation.Add;
					device.RenderState.SourceBlend = D3D.Blend.One;
					device.RenderState.DestinationBlend = D3D.Blend.Zero;
					break;
				case D3DBlendMode.MultiplyBlend:
					device.RenderState.AlphaBlendEnable = true;
					device.RenderState.AlphaBlendOperation = D3D.BlendOperation.Add;
					// Result is destination multiplied by source color; the source itself adds
					// nothing.
					device.RenderState.SourceBlend = D3D.Blend.Zero;
					device.RenderState.DestinationBlend = D3D.Blend.SourceColor;
					break;
				case D3DBlendMode.InvAddBlend:
					device.RenderState.AlphaBlendEnable = true;
					device.RenderState.AlphaBlendOperation = D3D.BlendOperation.Add;
					device.RenderState.SourceBlend = D3D.Blend.InvSourceColor;
					device.RenderState.DestinationBlend = D3D.Blend.InvDestinationColor;
					break;
			}
		}
		#endregion

		#region レンダリングターゲットの切り替え
		/// <summary>
		/// Must run inside the draw procedure, because it ends and restarts the active sprite
		/// batch. A null target selects the back buffer, and the pending blend mode is applied
		/// afterwards.
		/// </summary>
		public void SetRenderTarget(D3DBuffer target)
		{
			sprite.End();
			D3D.Surface surface;
			if (target == null)
			{
				surface = device.GetBackBuffer(0, 0, D3D.BackBufferType.Mono);
			}
			else
			{
				surface = target.Texture.GetSurfaceLevel(0);
			}
			device.SetRenderTarget(0, surface);
			sprite.Begin(D3D.SpriteFlags.AlphaBlend);
			currentBlendOperation = D3DBlendMode.AlphaBlend;
			UpdateBlendMode();
			surface.Dispose();
		}
		#endregion

		#region BlendMode
		D3DBlendMode blendOperation;
		public D3DBlendMode BlendMode { get { return blendOperation; } set { blendOperation = value; } }
		#endregion
		#region Clear
		public void Clear(Argb color)
		{
			// Clears only the color target; depth and stencil are not touched. Sprites queued so
			// far are drawn first, so the clear covers them.
			if (inRendering) sprite.Flush();
			Device.Clear(D3D.ClearFlags.Target, (int)color, 0, 0);
		}
		#endregion

		#region ビューポート
		public void ClearViewport()
		{
			// An empty rectangle means the full screen to UpdateViewport.
			Viewport = Rectangle.Empty;
		}

		public Rectangle Viewport
		{
			get
			{
				D3D.Viewport v = device.Viewport;
				return new Rectangle(v.X, v.Y, v.Width, v.Height);
			}
			set
			{
				UpdateViewport(value);
			}
		}

		/// <summary>
		/// The batch is ended before the viewport changes and restarted after. An empty rectangle
		/// becomes (0,0) at ScreenSize. The world transform is then a translation by the viewport
		/// origin, e.g. (100,50,...) gives Translation(100,50,0).
		/// </summary>
		void UpdateViewport(Rectangle rect)
		{
			if (inRendering) sprite.End();
			if (rect == Rectangle.Empty)
				rect.Size = ScreenSize;
			D3D.Viewport v = new D3D.Viewport();
			v.X = rect.X;
			v.Y = rect.Y;
			v.Width = rect.Width;
			v.Height = rect.Height;
			device.Viewport = v;
			if (inRendering)
			{
				device.Transform.World = DX.Matrix.Identity;
				sprite.Begin(D3D.SpriteFlags.AlphaBlend);
				currentBlendOperation = D3DBlendMode.AlphaBlend;
			}
			device.Transform.World = DX.Matrix.Translation(new DX.Vector3(v.X, v.Y, 0));
		}
		#endregion

		#region ワールド変換
		/// <summary>
		/// Copy of the matrix last passed through WorldTransform.
		/// </summary>
		DX.Matrix worldTransMatrix;

		public DX.Matrix WorldTransform
		{
			get { return worldTransMatrix; }
			set
			{
				// Flushing first keeps queued sprites under the old transform.
				if (inRendering) sprite.Flush();
				worldTransMatrix = device.Transform.World = value;
			}
		}
		#endregion

		#region ローカル変換
		DX.Matrix localTransMatrix;

		public DX.Matrix LocalTransform
		{
			get { return localTransMatrix; }
			set
			{
				// Sets the sprite transform without flushing.
				localTransMatrix = sprite.Transform = value;
			}
		}
		#endregion

		#region 更新待ちの描画
		/// <summary>
		/// Saves the world transform and viewport, switches to identity and full screen, and
		/// applies the pending blend mode. It draws the white texture with a transform built by
		/// MathLib.Transform2D from the screen size, tinted by color, then restores both;
		/// sprite.Transform keeps the fill transform.
		/// </summary>
		public void DrawFadeFilter(int color)
		{
			if (!inRendering) throw new D3D.InvalidCallException("システムは描画中ではありません");
			DX.Matrix wt = WorldTransform;
			Rectangle vp = Viewport;
			WorldTransform = DX.Matrix.Identity;
			Viewport = Rectangle.Empty;
			UpdateBlendMode();
			sprite.Transform = MathLib.Transform2D(ScreenSize.Width, ScreenSize.Height, 0, 0, 0);
			sprite.Draw(whiteTexture, DX.Vector3.Empty, DX.Vector3.Empty, color);
			Viewport = vp;
			WorldTransform = wt;
		}
		public void DrawFilledRectangle(Rectangle rect, int color)
		{
			if (!inRendering) throw new D3D.InvalidCallException("システムは描画中ではありません");
			// Uses whatever blend state is current; the color tints the white texture.
			sprite.Transform = MathLib.Transform2D(rect.Width, rect.Height, 0, rect.X, rect.Y);
			sprite.Draw(whiteTexture, DX.Vector3.Empty, DX.Vector3.Empty, color);
		}
		#endregion

		#region リソースのロードノヨウナ
		public D3DTexture LoadTexture(string path, Argb colorKey)
		{
			return LoadResource(new D3DTexture(path, (int)colorKey));
		}
		public D3DTexture LoadTexture(string path)
		{
			// Passes 0 as the color key.
			return LoadResource(new D3DTexture(path, 0));
		}
		public D3DFont CreateFont(string faceName, int sizePt, bool antiAliased)
		{
			return LoadResource(new D3DFont(faceName, sizePt, antiAliased));
		}
		public void LoadFont(string path)
		{
			D3DFont.LoadFont(path);
		}
		public D3DBuffer CreateBuffer(Size size)
		{
			return (D3DBuffer)LoadResource(new D3DBuffer(size.Width, size.Height));
		}
		#endregion

		#region 終わり
		protected override void Release()
		{
			Debug.Write(">>  - Direct3Dを解放しています...");
			// Releases the font, the sprite, the textures and the back-buffer surface, then the
			// device, nulling each.
			if (fpsFont != null) { fpsFont.Dispose(); fpsFont = null; }
			if (sprite != null) { sprite.Dispose(); sprite = null; }
			if (renderTargets != null) { foreach (D3D.Texture t in renderTargets) t.Dispose(); renderTargets = null; }
			if (whiteTexture != null) { whiteTexture.Dispose(); whiteTexture = null; }
			if (backbufferSurface != null) { backbufferSurface.Dispose(); backbufferSurface = null; }
			if (device != null) { device.Dispose(); device = null; }
			Debug.WriteLine(" 完了.");
		}
		#endregion

		#region IDXResourceLoader<D3DTexture> メンバ

		public D3DTexture LoadResource(D3DTexture target)
		{
			// Loads through this device and returns the same instance, so creation and loading can
			// be chained.
			target.Load(this);
			return target;
		}

		#endregion

		#region IDXResourceLoader<D3DFont> メンバ

		public D3DFont LoadResource(D3DFont target)
		{
			target.Load(this);
			return target;
		}
		#endregion
	}
}
