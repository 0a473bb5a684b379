/*
 * Hosts the game in a fixed-size form whose client area is set by the caller and which opens
 * centred on its monitor. WndProc intercepts system messages. Alt+Return and the maximize command
 * both call ChangeScreenMode, which asks GSDK.D3D to switch between window and full screen and
 * then sets the border, position, topmost flag and cursor to match. Screen saver, monitor
 * power-off and suspend requests are refused, and the close command is passed to GSDK.ExitGame.
 * origPosition keeps the window location across a trip to full screen and back.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Rentanix.GameSDK.GSystem
{
	/// <summary>
	///  ゲームで使うフォームクラス
	///  以下の特徴を持つ Form クラス
	///  ・ウィンドウの大きさ変更禁止
	///  ・サイズは内側サイズを指定 できます
	///  ・Alt + Return で全画面/ウィンドウ 切り替え
	///  ・画面の中央に表示
	///  ・ウィンドウの最大化ボックスが消えています
	/// </summary>
	public class GameForm : System.Windows.Forms.Form
	{
		/// <summary> 必要なデザイナ変数です。 </summary>
		private System.ComponentModel.IContainer components;

		/// <summary> ひとつ前のウィンドウ表示位置 </summary>
		private Point origPosition;

		/// <summary>
		/// GameForm クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="caption"> フォームのタイトル </param>
		/// <param name="screenSize"> フォームの内側の大きさ </param>
		public GameForm(string caption, Size screenSize)
		{
			// Runs first so the designer defaults (640x480, fixed border, no maximize box) are in
			// place before the caller's caption and size replace them.
			InitializeComponent();
			
			// プロパティで指定したキャプションの設定
			Text = caption;
			
			// プロパティで指定したクライアント矩形の大きさを 作る
			ClientSize = screenSize;
			
			// フォームのあるモニタを探して画面の中央に表示する
			Rectangle formRect = Screen.FromControl(this).Bounds;
			// Width and Height here are the outer size after ClientSize was set, so borders are
			// included; on a 1920-wide monitor at origin with an outer width of 646, Left = (1920
			// - 646) / 2 = 637.
			StartPosition = FormStartPosition.Manual;
			Location = new Point(formRect.Left + (formRect.Width - Width) / 2,
					formRect.Top + (formRect.Height - Height) / 2);
			
			// ひとつ前のウィンドウ表示位置
			origPosition = Location;
		}

		/// <summary>
		/// 指定された Windows メッセージを処理します。
		/// </summary>
		/// <param name="m"> Windows メッセージ </param>
		/// <remarks>
		/// GameForm クラスでは Alt + Return がフルスクリーン/ウィンドウ 切り替えです
		/// </remarks>
		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			// ウィンドウメッセージが Alt + Return なら フルスクリーンに切り替え
			switch (m.Msg)
			{			
				// Alt plus a key arrives as WM_SYSCHAR with the character code in WParam; only
				// Return is handled here, and every other key falls through to the base handler.
				case 0x106: // WM_SYSCHAR
					switch ((Keys)((m.WParam).ToInt32()))
					{
						case Keys.Return:
							ChangeScreenMode();
							m.Result	= IntPtr.Zero;
							return;
						default:
							break;
					}
					break;
				case (0x112): // WM_SYSCOMMAND
					switch ((m.WParam).ToInt32() & 0xFFF0)
					{
						// Returning before the base call keeps the maximize command from resizing
						// the fixed form; it switches screen mode instead.
						case 0xF030: // SC_MAXIMIZE
							ChangeScreenMode();
							m.Result = IntPtr.Zero;
							return;
						// Setting a zero result and returning without the base call drops the
						// request, so neither the screen saver nor monitor power-off is started by
						// this message.
						case 0xF140: // SC_SCREENSAVE
						case 0xF170: // SC_MONITORPOWER
							// なにもしない
							m.Result = IntPtr.Zero;
							return;
						// Closing goes through GSDK.ExitGame rather than the base handler, so the
						// form is not closed directly by this message.
						case 0xF060: // SC_CLOSE
							GSDK.ExitGame();
							return;
						default:
							break;
					}
					break;
				case (0x218): // WM_POWERBROADCAST
					// Only a suspend query is denied; every other power event goes on to the base
					// handler.
					if (m.WParam.ToInt32() == 0) // PBT_APMQUERYSUSPEND
					{
						m.Result = new IntPtr(0x424D5144); // BROADCAST_QUERY_DENY
						return;
					}
					break;
			}
			
			// それ以外のメッセージは既定の処理に任せる
			base.WndProc(ref m);
		}	

		/// <summary>
		/// 現在表示モードが ウィンドウ表示なら全画面に、 現在全画面なら ウィンドウ に切り替えて表示します。
		/// </summary>
		protected void ChangeScreenMode()
		{
			// GSDK.D3D で Direct3D デバイスの状態が得られる
			if (GSDK.D3D.Fullscreen)
			{
				// ウィンドウ化
				GSDK.D3D.ChangeWindowMode(false);

				// ウィンドウのスタイルをいじる
				FormBorderStyle	 = FormBorderStyle.FixedSingle;
				
				// ウィンドウの位置も戻す
				Location	= origPosition;

				// 最前面表示を解除する
				TopMost = false;

				// ウィンドウの状態を通常状態にする
				WindowState = FormWindowState.Normal;
				
				// カーソルを表示する
				System.Windows.Forms.Cursor.Show();
			}
			else
			{
				// 現在のウィンドウ位置を記憶しておく
				origPosition = Location;
				
				// フルスクリーンにする
				GSDK.D3D.ChangeWindowMode(true);
	
				// ウィンドウのスタイルをいじる
				FormBorderStyle = FormBorderStyle.None;

				// カーソルを隠す
				System.Windows.Forms.Cursor.Hide();
			}
		}

		#region Windows フォーム デザイナで生成されたコード 
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// GameForm
			// 
			AutoScaleMode = AutoScaleMode.None;
			BackColor	 = System.Drawing.Color.Black;
			ClientSize	 = new System.Drawing.Size(640, 480);
			FormBorderStyle = FormBorderStyle.FixedSingle;
			MaximizeBox	 = false;
			Name	 = "GameForm";
			Text	 = "DirectX Application";
			this.ResumeLayout(false);

		}
		#endregion		

		#region 内部で使用する メンバ変数
		
		/// <summary> このフォームの Direct3D デバイス </summary>
		internal Rentanix.GameSDK.Direct3D.D3DDevice Direct3DDevice;
		#endregion
			
		#region オーバーライドされたメンバ関数 
		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion
		


	}
}
