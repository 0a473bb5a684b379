namespace Rentanix.GameSDK.GSystem.Settings
{
	/// <summary>
	/// キーコンフィグの種類（プレイヤー）または動作ひとつ分の名前とボタン番号のオフセットです。
	/// </summary>
	public class KCEntry
	{
		private string name;
		public string Name
		{ get{return this.name;} }

		private int offset;
		public int Offset
		{ get{return this.offset;} }

		public KCEntry(string name, int offset)
		{
			this.name = name;
			this.offset = offset;
		}
	}
}
