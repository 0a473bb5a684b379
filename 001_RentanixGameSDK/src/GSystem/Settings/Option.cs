namespace Rentanix.GameSDK.GSystem.Settings
{
	/// <summary>
	/// 設定画面のチェックボックスひとつ分の設定です。説明が null のものは表示されません。
	/// </summary>
	public class Option
	{
		private string description;
		public string Description
		{ get{return this.description;} }

		private bool value;
		public bool Value
		{ get{return this.value;} set{this.value = value;} }

		public Option(string description, bool value)
		{
			this.description = description;
			this.value = value;
		}
	}
}
