/*
 * Opens the SDK's data files. A path is looked up first as a plain file relative to the current
 * folder, then in the pack archives (PackfileIOPlugin), then in the older GSDK3 archives, both
 * read from the program's folder the first time a path is not a plain file.
 */
using System.IO;

namespace Rentanix.GameSDK.Base.IO
{
	/// <summary>
	/// データファイルへのアクセスを提供します。
	/// </summary>
	public static class FileIO
	{
		/// <summary>
		/// Archives found so far; PackfileIOPlugin.PackDirectory clears it so that a new archive is
		/// read on the next lookup.
		/// </summary>
		internal static IIOPlugin[] plugins;

		private static IIOPlugin Find(string path)
		{
			if (plugins == null)
				plugins = new IIOPlugin[] { new PackfileIOPlugin(), new GSDK3ArchiveReader() };
			foreach (IIOPlugin plugin in plugins)
			{
				if (plugin.Exists(path)) return plugin;
			}
			throw new FileNotFoundException("ファイルが見つかりません。", path);
		}

		/// <summary>
		/// ファイルの入力ストリームを開きます。
		/// </summary>
		public static Stream Open(string path)
		{
			if (File.Exists(path)) return File.OpenRead(path);
			return Find(path).Open(path);
		}

		/// <summary>
		/// ファイルの正確なパスを取得します。
		/// </summary>
		public static string GetExactPath(string path)
		{
			if (File.Exists(path)) return Path.GetFullPath(path);
			return Find(path).GetExactPath(path);
		}
	}
}
