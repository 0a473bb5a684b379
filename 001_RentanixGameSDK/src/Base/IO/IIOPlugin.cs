using System.IO;

namespace Rentanix.GameSDK.Base.IO
{
	/// <summary>
	/// FileIO がファイルを探す場所（アーカイブなど）の型です。
	/// </summary>
	public interface IIOPlugin
	{
		bool Exists(string path);
		Stream Open(string path);
		string GetExactPath(string path);
		string[] GetFiles(string path);
		string[] GetDirectories(string path);
	}
}
