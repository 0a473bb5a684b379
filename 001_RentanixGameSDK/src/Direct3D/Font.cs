/*
 * Manages a Direct3D font that is created lazily in Load. The font draws at twice its size when
 * antialiased and is scaled back by the same ratio on every measure and draw. Static LoadFont
 * copies a font resource from the GSDK file system into a temporary file and registers it with
 * GDI, so it can be used by face name. UnloadAllLoadedFonts later unregisters and deletes those
 * copies. Win32Font holds the gdi32/user32 calls for glyph metrics and font registration.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Drawing;

namespace Rentanix.GameSDK.Direct3D
{
    /// <summary>
    /// フォントの DirectX リソースを管理します。
    /// </summary>
    public unsafe class D3DFont : Base.DXResource
    {
        /// <summary>
        /// Resolved GSDK paths already registered, so LoadFont does its work once per resource.
        /// </summary>
        private static List<string> LoadedFont = new List<string>();
        /// <summary>
        /// Temporary font files registered with GDI, kept so they can be unregistered and deleted
        /// at shutdown.
        /// </summary>
        private static List<string> CreatedFont = new List<string>();
        protected Microsoft.DirectX.Direct3D.Font font = null;
        protected D3DDevice direct3D = null;

        /// <summary>
        /// Set in Load to 2 for antialiased fonts and 1 otherwise; Height, GetGlyphSize and both
        /// DrawText overloads divide by it, so Load must run first.
        /// </summary>
        protected int ratio = 0;
        /// <summary>
        /// DirectX Font の実体を取得します。
        /// </summary>
        public Microsoft.DirectX.Direct3D.Font Font
        {
            get { return font; }
        }

        /// <summary>
        /// 関連付けられた D3DDevice オブジェクトを取得します。
        /// </summary>
        public D3DDevice Direct3D
        {
            get { return (direct3D); }
        }

        /// <summary>
        /// 文字の高さを取得します。
        /// </summary>
        public int Height
        {
            get { return (font.Description.Height / ratio); }
        }

        /// <summary>
        /// フォント管理オブジェクトを初期化します。
        /// </summary>
        /// <param name="faceName">適用する書体</param>
        /// <param name="pt">ポイントサイズ</param>
        /// <param name="antiAliased">アンチエイリアス有効/無効</param>
        public D3DFont(string faceName, int pt, bool antiAliased)
        {
            this.faceName = faceName;
            this.pt = pt;
            this.antiAliased = antiAliased;
        }
        private string faceName;
        private int pt;
        private bool antiAliased;

        /// <summary>
        /// The lock and null check make repeated or concurrent calls create the font once; the
        /// device association lets the device release it later.
        /// </summary>
        public void Load(D3DDevice direct3D)
        {
            lock (this)
            {
                if (this.font != null) return;
                this.direct3D = direct3D;

                ratio = (antiAliased) ? 2 : 1;

                // The point size becomes pixels at 96 DPI (×4/3) times the ratio, with integer
                // division: 12 pt antialiased gives 32, and Height then reports 16; 10 pt plain
                // gives 13.
                int height = pt * ratio * 4 / 3;
                Microsoft.DirectX.Direct3D.FontQuality mode = (antiAliased) ?
                    Microsoft.DirectX.Direct3D.FontQuality.AntiAliased : Microsoft.DirectX.Direct3D.FontQuality.Default;
                this.font = new Microsoft.DirectX.Direct3D.Font(direct3D.Device,
                    height, 0, Microsoft.DirectX.Direct3D.FontWeight.Normal, 0, false,
                    Microsoft.DirectX.Direct3D.CharacterSet.Default, Microsoft.DirectX.Direct3D.Precision.ScreenOutline,
                    mode, Microsoft.DirectX.Direct3D.PitchAndFamily.DefaultPitch, faceName
                );
                direct3D.AssociateResource(this);
            }
        }

        /// <summary>
        /// 指定した文字のサイズを取得します。
        /// </summary>
        /// <param name="chara">調査する文字</param>
        /// <returns>１文字の表示に必要な大きさ</returns>
        public Size GetGlyphSize(Char chara)
        {
            // The advance width comes from GDI for this font's device context and is divided by
            // the ratio back to drawn size; the height is the same for every character.
            return new Size(Win32Font.GetCharaCellInc(font.DeviceContext, chara) / ratio, Height);
		}
		/// <summary>
		/// 指定した座標にテキストを描画します。
		/// </summary>
		/// <param name="dest">左上の座標</param>
		/// <param name="text">描画する文字</param>
		public void DrawText(Point dest, string text, int color)
		{
            direct3D.UpdateBlendMode();
            // The text is drawn at (0,0) because position and the 1/ratio scale live in the
            // transform, so a font rasterized twice as large shows at its requested size.
            direct3D.LocalTransform = MathLib.Transform2D(1.0 / ratio, 1.0 / ratio, 0, dest.X, dest.Y);
			font.DrawText(direct3D.Sprite, text, new Point(0, 0), color);
		}
		/// <summary>
		/// 指定した座標に指定した角度でテキストを描画します。
		/// </summary>
		/// <param name="dest">左上の座標</param>
		/// <param name="text">描画する文字</param>
		/// <param name="angle">回転角度</param>
		/// <param name="color">重ね合わせる色</param>
		public void DrawText(Point dest, string text, double scaleX, double scaleY, double angle, int color)
		{
			direct3D.UpdateBlendMode();
            // The caller's scale is combined with the ratio, e.g. scaleX 2 on an antialiased font
            // gives an effective 1.
            direct3D.LocalTransform = MathLib.Transform2D(scaleX / ratio, scaleY / ratio, angle, dest.X, dest.Y);
			font.DrawText(direct3D.Sprite, text, new Point(0, 0), color);
		}
		
		/// <summary>
		/// プリプロセス処理を行い、リソースを事前に準備します。
		/// </summary>
		/// <param name="text">描画する文字</param>
		public void PreloadText(string text)
		{
			font.PreloadText(text);
		}

		/// <summary>
		/// The font is set to null only after a successful Dispose, so a later Load can create it
		/// again.
		/// </summary>
		protected override void Release()
		{
			if (font != null)
			{
				try
				{
					font.Dispose();
					font = null;
				}
				catch
				{
				}
			}
		}

        /// <summary>
        /// GSDKのファイルシステム経由でアクセス可能なフォントリソースをロードします。<br />
        /// 同じパスのフォントは一度だけ読み込まれます。<br />
        /// なお、ロードしたフォントはアプリケーションを終了するまで解除されません。
        /// </summary>
        /// <param name="path">リソースのパス</param>
        public static void LoadFont(string path)
        {
            // The exact path is the dedupe key, so different spellings of the same resource count
            // once.
            string full_path = Base.IO.FileIO.GetExactPath(path);
            if (LoadedFont.Contains(full_path))
                return;

            string window_path;
            do
            {
                // Random names are retried until unused, so an existing temporary file is never
                // overwritten.
                window_path = System.IO.Path.GetTempPath() + System.IO.Path.GetRandomFileName();
            } while (System.IO.File.Exists(window_path));

            // The resource is copied to a real file because GDI registration takes a file path,
            // and the source may only be readable through FileIO.
            using (System.IO.Stream fstream = System.IO.File.Open(window_path, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.ReadWrite))
            using (System.IO.Stream reader = Base.IO.FileIO.Open(full_path))
            {
                byte[] ba = new byte[reader.Length];
                reader.Read(ba, 0, ba.Length);
                fstream.Write(ba, 0, ba.Length);
                fstream.Flush();
            }
            
            // On failure the copy is deleted and nothing is recorded, so a later call for the same
            // path tries again.
            if (!Win32Font.LoadFont(window_path))
            {
                Base.Debug.WriteLine("FontLoader: フォントの追加に失敗しました。フォントが有効ではありません。");
                try
                {
                    System.IO.File.Delete(window_path);
                }
                catch
                {
                    Base.Debug.WriteLine("FontLoader: 追加されたフォントリソースの削除に失敗しました.");
                }
                return;
            }
            // Both lists are updated only after GDI accepted the file.
            CreatedFont.Add(window_path);

            LoadedFont.Add(full_path);
        }

        /// <summary>
        /// 内部で読み込んだフォントリソースを解放します。
        /// </summary>
        internal static void UnloadAllLoadedFonts()
        {
            // All fonts are removed from GDI before any file is deleted, so no file is deleted
            // while still registered.
            foreach (string atPath in CreatedFont)
                Win32Font.UnloadFont(atPath);

            foreach (string atPath in CreatedFont)
            {
                try
                {
                    System.IO.File.Delete(atPath);
                }
                catch
                {
                    Base.Debug.WriteLine(">> FontLoader: 追加されたフォントリソースの削除に失敗しました.");
                }
            }
        }
    }

    internal class Win32Font
    {
        /// <summary>
        /// Each element is a fixed-point pair of fraction and integer part; Identity sets only the
        /// diagonal integer parts to 1, so metrics come back unscaled.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        struct MAT2
        {
            public short eM11fra;
            public short eM11val;
            public short eM12fra;
            public short eM12val;
            public short eM21fra;
            public short eM21val;
            public short eM22fra;
            public short eM22val;

            public static MAT2 Identity
            {
                get
                {
                    MAT2 mat = new MAT2();
                    mat.eM22val = 1;
                    mat.eM11val = 1;
                    return mat;
                }
            }
        }

        /// <summary>
        /// The layout must match the native struct because it is passed by reference; only
        /// gmCellIncX is read.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        struct GLYPHMETRICS
        {
            public int gmBlackBoxX;
            public int gmBlackBoxY;
            public int gmptGlyphOriginX;
            public int gmptGlyphOriginY;
            public short gmCellIncX;
            public short gmCellIncY;
        }

        [DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetGlyphOutline(IntPtr hdc, uint uChar, uint uFormat,
            [In, Out] ref GLYPHMETRICS lpgm, uint cbBuffer, int lpvBuffer, [In] ref MAT2 lpmat2);

        public static int GetCharaCellInc(IntPtr hdc, uint chara)
        {
            GLYPHMETRICS gm = new GLYPHMETRICS();
            MAT2 mat = MAT2.Identity;

            // Asks for metrics only, with a zero-size buffer and no buffer pointer; the return
            // value is ignored, so on failure the width stays 0.
            GetGlyphOutline(hdc, chara, 0, ref gm, 0, 0, ref mat);

            return gm.gmCellIncX;
        }


        [DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
        private static extern int AddFontResource(string lpszFilename);

        [DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
        private static extern int RemoveFontResource(string lpszFilename);

        [DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr AddFontMemResourceEx(IntPtr pbFont,
            int cbFont, IntPtr pdv, [Out] int pcFonts);

        [DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
        private static extern int RemoveFontMemResourceEx(IntPtr pbFont,
            int cbFont, IntPtr pdv, [Out] int pcFonts);

        [DllImport("user32.dll", CharSet = CharSet.Ansi)]
        private static extern IntPtr SendMessage(int hwnd, int msg, int wparam, int lparam);

        [DllImport("user32.dll", CharSet = CharSet.Ansi)]
        private static extern IntPtr SendMessageTimeout(int hwnd, int msg, int wparam, int lparam, int fuFlags, int uTimeout, out int lpdwResult);

        /// <summary>
        /// 指定したフォントファイルを読み込み、読み込んだフォントを他のアプリケーションから参照できるようにします。
        /// </summary>
        /// <param name="path">フォントファイル。</param>
        /// <returns>
        /// true: 成功。
        /// false: 失敗。<br />
        /// GetLastError で詳細な初期化失敗理由を取得できます。（Win32 固有）
        /// </returns>
        public static bool LoadFont(string path)
        {
            // AddFontResource returns the number of fonts added; zero means failure.
            if (Win32Font.AddFontResource(path) == 0)
                return false;
            int result;
            // Sent with a 1000 ms timeout; the result is discarded.
            SendMessageTimeout(65535, 29, 0, 0, 0x2, 1000, out result);
            return true;
        }

        /// <summary>
        /// フォントリソースを削除します。
        /// </summary>
        /// <param name="path">フォントファイル。</param>
        /// <returns>
        /// false: 失敗。<br />
        /// GetLastError で詳細な初期化失敗理由を取得できます。（Win32 固有）
        /// </returns>
        public static bool UnloadFont(string path)
        {
            // Mirrors LoadFont: zero fonts removed means failure.
            if (Win32Font.RemoveFontResource(path) == 0)
                return false;
            int result;
            SendMessageTimeout(65535, 29, 0, 0, 0x2, 1000, out result);
            return true;
        }
    }
}
