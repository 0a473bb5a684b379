/*
 * Looks up a data file in two places: the program's startup folder, and a per-user folder under
 * the roaming application data path named by vendor and product. Reading takes whichever copy was
 * written last. Writing goes to the startup folder; if creating the file there throws, the
 * per-user folder is created if needed and the file is written there instead.
 */
using System;
using System.IO;

namespace Rentanix.GameSDK.Util
{
    /// <summary>
    /// Windows XP/Vistaに適した形でのUserDataを上書きするためのクラスです。
    /// </summary>
    /// <remarks>
    /// このユーティリティクラスでは、ファイル読み込み時はファイルが新しくなっていないかをチェックし、
    /// 新しくなっていたら新しくなっていた方を優先的に読み出します。
    /// </remarks>
    public class SaveDataDirectory
    {
        private string appDataDir;
        private string exeDir;
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="vendorName">Application.CompanyName等の、ベンダー名を渡します。</param>
        /// <param name="productName">Application.ProductName等の、製品名を渡します。</param>
        public SaveDataDirectory(String vendorName, String productName)
        {
            this.appDataDir = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + vendorName + "\\" + productName;
            this.exeDir = System.Windows.Forms.Application.StartupPath;
        }

        /// <summary>
        /// 追加データファイルを開きます。
        /// </summary>
        public Stream OpenFile(String name)
        {
            String path2 = Path.Combine(appDataDir, name);
            String path = Path.Combine(exeDir, name);
            bool path2IsExist = File.Exists(path2);
            bool pathIsExist = File.Exists(path);

            if (path2IsExist && pathIsExist)
            {
                // The startup-folder copy wins only when it is strictly newer; equal write times
                // pick the per-user copy.
                if (File.GetLastWriteTime(path2) < File.GetLastWriteTime(path))
                {
                    return File.OpenRead(path);     //実行フォルダを優先
                }
                else
                {
                    return File.OpenRead(path2);
                }
            }
            else if (path2IsExist)
            {
                return File.OpenRead(path2);
            }
            else if (pathIsExist)
            {
                return File.OpenRead(path);
            }
            else
            {
                // Neither copy exists, so callers must handle a null stream.
                return null;
            }
        }
        /// <summary>
        /// ファイルを開きます。
        /// </summary>
        public Stream CreateFile(String name)
        {
            try
            {
                // File.Create overwrites any existing file; any exception here, such as denied
                // access, falls back to the per-user folder.
                return File.Create(Path.Combine(exeDir, name));
            }
            catch
            {
                CreateDirectory(appDataDir);
                return File.Create(Path.Combine(appDataDir, name));
            }
        }

        private void CreateDirectory(String path)
        {
            // Creates missing parents first by recursing upward until an existing directory is
            // reached.
            path = Path.GetFullPath(path);
            if (!Directory.Exists(path))
            {
                CreateDirectory(Path.GetDirectoryName(path));
                Directory.CreateDirectory(path);
            }
        }
    }
}
