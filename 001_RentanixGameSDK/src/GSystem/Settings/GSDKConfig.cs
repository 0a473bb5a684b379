/*
 * Holds a game's settings: title, version and author read from Application, plus screen size,
 * frame rate, key bindings, a fixed table of option switches, start and loading scenes and icons.
 * The crypt key and pack extension properties have no field of their own. They read and write
 * static members of CryptStream and PackfileIOPlugin, so every instance shares those values.
 */
namespace Rentanix.GameSDK.GSystem.Settings
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	using Rentanix.GameSDK.Base.IO;

	/// <summary>
	/// GSDKの設定を記憶するクラスです。
	/// </summary>
	public class GSDKConfig
	{
		private string gameTitle;
		public string GameTitle
		{ get{return this.gameTitle;} set{this.gameTitle = value;} }

		private string gameVersion;
		public string GameVersion
		{ get{return this.gameVersion;} set{this.gameVersion = value;} }

		private string gameAuthor;
		public string GameAuthor
		{ get{return this.gameAuthor;} set{this.gameAuthor = value;} }

		private Size screenSize;
		public Size ScreenSize
		{ get{return this.screenSize;} set{this.screenSize = value;} }

		/// <summary>
		/// The constructor does not set this, so it starts at 0.
		/// </summary>
		private double fps;
		public double FPS
		{ get{return this.fps;} set{this.fps = value;} }

		private KeyConfig keyConfig;
		/// <summary>
		/// There is no setter, so the instance made in the constructor is kept and callers change
		/// its contents instead.
		/// </summary>
		public KeyConfig KeyConfig
		{ get{return this.keyConfig;} }

		private Option[] options;
		public Option[] Options
		{ get{return this.options;} }

		private Scene startScene;
		public Scene StartScene
		{ get{return this.startScene;} set{this.startScene = value;} }

		private LoaderScene loadingScene;
		public LoaderScene LoadingScene
		{ get{return this.loadingScene;} set{this.loadingScene = value;} }

		private Icon mainIcon;
		public Icon MainIcon
		{ get{return this.mainIcon;} set{this.mainIcon = value;} }

		private Icon configIcon;
		public Icon ConfigIcon
		{ get{return this.configIcon;} set{this.configIcon = value;} }

		/// <summary>
		/// Setting this on one instance changes CryptStream.CryptKey for every caller, because the
		/// value lives in a static member.
		/// </summary>
		public int CryptFileIOKey
		{ get{return CryptStream.CryptKey;} set{CryptStream.CryptKey = value;} }

		public string PackFileIOExt
		{ get{return PackfileIOPlugin.EXT;} set{PackfileIOPlugin.EXT = value;} }

		public GSDKConfig()
		{
			this.gameTitle = Application.ProductName;
			string[] v = Application.ProductVersion.Split('.');
			this.gameVersion = v[0] + "." + int.Parse(v[1]).ToString("00");
			this.gameAuthor = Application.CompanyName;
			this.screenSize = new Size(640, 480);
			this.keyConfig = new KeyConfig();
			this.options = new Option[32];
			// All 32 slots first get an unnamed option that is off, so no slot is null, and then
			// indices 0 to 5 are replaced with named options.
			for(int i=0; i<this.options.Length; i++)
				this.options[i] = new Option(null, false);
			this.options[0] = new Option("フルスクリーンモードで起動する", false);
			this.options[1] = new Option("垂直同期(VSync)を待たない", false);
			this.options[2] = new Option("16bitなカラーモードで起動する", false);
			this.options[3] = new Option("FPSを表示する", false);
			this.options[4] = new Option("入力をマルチスレッド化する", false);
			this.options[5] = new Option("タイマーでFPSを維持する", false);
		}
	}
}
