/*
 * Reads game resources from encrypted pack files found under the application's startup directory,
 * and packs a directory into such a file. GSDK3ArchiveReader serves the IIOPlugin calls by
 * delegating to one ArchiveReader. At construction, the ArchiveReader scans the startup directory
 * recursively for files with the pack extension. It loads each file's entry table into an index
 * keyed by lowercased full path. Opening an entry reopens its pack, decrypts it through
 * CryptStream and returns a window over that entry's byte range. FileSystem supplies path
 * normalization with on-disk letter casing, relative-path helpers and wrappers over System.IO,
 * which both reading and packing go through.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Text;

namespace Rentanix.GameSDK.Base.IO
{
    #region public class GSDK3ArchiveReader : IIOPlugin
    /// <summary>
    /// GSDK 2.3.3C までのファイルシステム
    /// </summary>
    public class GSDK3ArchiveReader : IIOPlugin
    {
        #region メンバ定義
        /// <summary>
        /// Built once per instance; its index is filled only in the ArchiveReader constructor, so
        /// pack files added afterwards are not seen.
        /// </summary>
        ArchiveReader reader;
        /// <summary>
        /// The default reader uses the shared EXT; the protected constructor lets a derived reader
        /// scan for another extension.
        /// </summary>
        public GSDK3ArchiveReader() : this(EXT) { }
        protected GSDK3ArchiveReader(string ext)
        {
            reader = new ArchiveReader(Application.StartupPath, ext);
        }
        public bool Exists(string path)
        {
            return reader.Exists(path);
        }

        public Stream Open(string path)
        {
            return reader.OpenFile(path);
        }

        public string GetExactPath(string path)
        {
            return reader.GetFullName(path);
        }

        public string[] GetFiles(string path)
        {
            return reader.GetFiles();
        }

        public string[] GetDirectories(string path)
        {
            return new string[0];
        }

        /// <summary>
        /// Shared by the default constructor and CreateArchive, so packing and reading agree on the
        /// extension.
        /// </summary>
        static readonly string EXT = ".nga";
        /// <summary>
        /// The pack is written beside the directory, e.g. "C:\Game\data" becomes
        /// "C:\Game\data.nga", and a reader then exposes its entries under "C:\Game\data\" again.
        /// </summary>
        public static void CreateArchive(string path)
        {
            ArchiveReader.PackDirectory(path, EXT);
        }
        #endregion

        public interface IDirectoryReader
        {
            bool Exists(string fileName);
            string GetFullName(string path);
            string[] GetFiles();
            Stream OpenFile(string fileName);
        }

        public class ArchiveReader : IDirectoryReader
        {
            /// <summary>
            /// One entry: the pack file that holds it, its virtual full path, and its byte range
            /// within the decrypted pack stream.
            /// </summary>
            private class AFile
            {
                public string ArchiveName;
                public string FullPath;
                public uint Offset;
                public uint Length;
            }

            string basePath;
            string EXT = ".gsd";

            /// <summary>
            /// Records each pack already parsed and whether its header was valid, so the same pack
            /// is never parsed twice.
            /// </summary>
            SortedDictionary<string, bool> ReadedArchives =
                new SortedDictionary<string, bool>();

            /// <summary>
            /// Keys are lowercased full paths and every lookup lowercases too, so matching ignores
            /// case; a later pack with the same entry replaces the earlier one.
            /// </summary>
            SortedDictionary<string, AFile> ArchivedFiles =
                new SortedDictionary<string, AFile>();

            public ArchiveReader(string basePath, string ext)
            {
                // Accepts "nga" as well as ".nga".
                if (!ext.StartsWith(".")) ext = "." + ext;
                EXT = ext;

                // Normalized first because every lookup and the prefix stripping in GetFiles
                // compare against this exact string.
                this.basePath = FileSystem.GetFullPath(basePath);
                SearchArchives();
            }

            public bool Exists(string fileName)
            {
                // Relative names resolve against basePath, e.g. "Img\A.png" under "C:\Game"
                // becomes the key "c:\game\img\a.png".
                fileName = FileSystem.GetFullPath(basePath, fileName).ToLower();
                return ArchivedFiles.ContainsKey(fileName);
            }

            public string GetFullName(string path)
            {
                path = FileSystem.GetFullPath(basePath, path).ToLower();
                AFile afile;
                // Returns the path with the casing stored in the index, or null when no entry
                // matches.
                if (ArchivedFiles.TryGetValue(path, out afile))
                    return afile.FullPath;
                return null;
            }

            public string[] GetFiles()
            {
                List<string> result = new List<string>();
                foreach (AFile afile in ArchivedFiles.Values)
                {
                    // Strips the base directory, e.g. "C:\Game\data\img\a.png" becomes
                    // "data\img\a.png".
                    result.Add(afile.FullPath.Replace(basePath + Path.DirectorySeparatorChar, ""));
                }
                return result.ToArray();
            }

            public Stream OpenFile(string fileName)
            {
                // A missing entry throws FileNotFoundException, while a null stream from opening
                // the pack returns null instead.
                if (!Exists(fileName))
                    throw new FileNotFoundException();

                fileName = FileSystem.GetFullPath(basePath, fileName).ToLower();
                AFile afile = ArchivedFiles[fileName.ToLower()];
                Stream stream = FileSystem.OpenFile(afile.ArchiveName);
                if (stream == null)
                    return null;
                // Offset and length are positions in the decrypted stream, matching what
                // PackDirectory wrote through CryptStream.
                return new PackfileIOPlugin.PartOfStream(new CryptStream(stream), afile.Offset, afile.Length);
            }

            private void SearchArchives()
            {
                // FileSystem.GetFiles returns names relative to basePath from all subdirectories,
                // so each is resolved back to a full path.
                foreach (string atFile in FileSystem.GetFiles(basePath, "*" + EXT))
                {
                    ReadArchive(FileSystem.GetFullPath(basePath, atFile));
                }
            }

            private bool ReadArchive(string archiveFile)
            {
                archiveFile = FileSystem.GetFullPath(archiveFile);
                bool state;
                if (ReadedArchives.TryGetValue(archiveFile, out state))
                    return state;

                // Dropping the extension makes entries of "C:\Game\data.nga" appear under
                // "C:\Game\data\".
                string entryName = Path.ChangeExtension(archiveFile, null);
                using (Stream rawStream = FileSystem.OpenFile(archiveFile))
                using (CryptStream cryptStream = new CryptStream(rawStream))
                using (BinaryReader reader = new BinaryReader(cryptStream, Encoding.UTF8))
                {
                    // The do/while(false) lets any failed header check break to the single failure
                    // path below, which records the pack as invalid.
                    do
                    {
                        // The header is 16 bytes: three fixed 32-bit values and an entry count; a
                        // shorter stream cannot hold it.
                        if (reader.BaseStream.Length < 16) break;
                        if (reader.ReadUInt32() != 0x4b445347) break;
                        if (reader.ReadUInt32() != 0x4b434150) break;
                        if (reader.ReadUInt32() != 0x454c4946) break;
                        // Each entry is a length-prefixed UTF-8 name as BinaryReader reads it,
                        // then a uint offset and a uint length.
                        int fileCount = reader.ReadInt32();
                        for (int i = 0; i < fileCount; i++)
                        {
                            AFile afile = new AFile();
                            afile.ArchiveName = archiveFile;
                            afile.FullPath = Path.Combine(entryName, reader.ReadString());
                            afile.Offset = reader.ReadUInt32();
                            afile.Length = reader.ReadUInt32();

                            ArchivedFiles[afile.FullPath.ToLower()] = afile;
                        }

                        ReadedArchives.Add(archiveFile, true);
                        return true;
                    } while (false);

                    ReadedArchives.Add(archiveFile, false);
                    return false;
                }
            }

            public static void PackDirectory(string path, string ext)
            {
                // The current directory is switched so that the relative names from GetFiles open
                // correctly via FileInfo and OpenFile; the finally block restores it even on an
                // exception.
                string currentDir = Environment.CurrentDirectory;
                path = FileSystem.GetFullPath(path);
                Environment.CurrentDirectory = path;

                if(!ext.StartsWith(".")) ext = "." + ext;
                string createdName = path + ext;
                try
                {
                    using (Stream cryptStream = new CryptStream(FileSystem.CreateFile(createdName)))
                    using (BinaryWriter writer = new BinaryWriter(cryptStream, Encoding.UTF8))
                    {
                        // Names are relative and recursive, and sorted so the table and data order
                        // are stable.
                        string[] files = FileSystem.GetFiles(path);

                        Array.Sort(files);

                        writer.Write((uint)0x4b445347);
                        writer.Write((uint)0x4b434150);
                        writer.Write((uint)0x454c4946);

                        // The Int32 count completes the 16-byte header that ReadArchive checks.
                        writer.Write(files.Length);

                        // The first pass writes the table with zero offsets only to learn its
                        // size; afterwards the position is where file data will start.
                        for (int i = 0; i < files.Length; i++)
                        {
                            writer.Write(files[i].ToLower());
                            writer.Write((uint)0);
                            writer.Write((uint)0);
                        }

                        // Example: header 16 plus two entries named "a.txt" (1+5 name bytes + 8)
                        // gives 16+14+14 = 44 as the first data offset.
                        uint offset = (uint)writer.Seek(0, SeekOrigin.Current);
                        // The second pass rewrites the table in place from byte 16 with real
                        // offsets, each the previous one plus a file length; lengths 100 and 50
                        // give offsets 44 and 144.
                        writer.Seek(16, SeekOrigin.Begin);

                        for (int i = 0; i < files.Length; i++)
                        {
                            FileInfo info = new FileInfo(files[i]);

                            writer.Write(files[i]);
                            writer.Write(offset);

                            writer.Write((uint)info.Length);
                            offset += (uint)info.Length;
                        }
                        // After the second pass the position is back at the end of the table, so
                        // contents follow in the same sorted order the offsets assumed.
                        for (int i = 0; i < files.Length; i++)
                        {
                            using (Stream reader = FileSystem.OpenFile(files[i]))
                            {
                                byte[] buff = new byte[reader.Length];
                                reader.Read(buff, 0, buff.Length);
                                writer.Write(buff);
                            }
                        }
                    }
                }
                finally
                {
                    Environment.CurrentDirectory = currentDir;
                }
            }
        }
        #region public static class FileSystem
        public static class FileSystem
        {
            /// <summary>
            /// Looks up entryName inside basePath on disk, directories first and then files, to get
            /// the disk's casing; with no match, or no such basePath, it returns the plain
            /// combination.
            /// </summary>
            private static string GetExactEntryName(string basePath, string entryName)
            {
                string[] result;
                string pathA = Path.Combine(basePath, entryName);

                if (!Directory.Exists(basePath))
                    return pathA;

                result = Directory.GetDirectories(basePath, entryName);
                // Only a hit equal to the combined path, ignoring case, is accepted, so a wildcard
                // or partial match is not taken.
                if (result.Length != 0 && result[0].ToLower() == pathA.ToLower())
                    return result[0];

                result = Directory.GetFiles(basePath, entryName);
                if (result.Length != 0 && result[0].ToLower() == pathA.ToLower())
                    return result[0];

                return pathA;
            }

            public static string GetFullPath(string path)
            {
                // Strings with a ':' past the second character are returned as they are, without
                // normalization.
                if (path.Length > 2 && path.IndexOf(':', 2) != -1)
                    return path;

                string fullPath = Path.GetFullPath(path);

                string[] str = fullPath.Split(new char[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries);
                // The first component is the root: on Windows the drive letter is uppercased ("c:"
                // becomes "C:"); on '/' systems a leading "/" is restored.
                fullPath = (Path.DirectorySeparatorChar == '/' ? "/" + str[0] : str[0].ToUpper()) + Path.DirectorySeparatorChar;
                if (str.Length > 1)
                {
                    // Rebuilt one component at a time, so each lookup runs inside a directory
                    // whose casing is already fixed; "c:\game\DATA\a.PNG" with disk names "Game",
                    // "Data" and "A.png" becomes "C:\Game\Data\A.png".
                    for (int i = 1; i < str.Length - 1; i++)
                    {
                        fullPath = GetExactEntryName(fullPath, str[i]) + Path.DirectorySeparatorChar;
                    }
                    fullPath = GetExactEntryName(fullPath, str[str.Length - 1]);
                }
                return fullPath;
            }

            public static string GetFullPath(string basePath, string path)
            {
                // A rooted path ignores basePath.
                if (Path.IsPathRooted(path)) return GetFullPath(path);
                return GetFullPath(Path.Combine(basePath, path));
            }

            public static bool PathIsDescendant(string basePath, string path)
            {
                string result = GetRelativePath(basePath, path);
                // Wrapping in backslashes also catches ".." at the start or end. With base "C:\a":
                // "C:\a\b" gives "b" (true); "C:\x" gives "..\x" (false); "D:\y" stays absolute
                // (false).
                return ("\\" + result + "\\").IndexOf(@"\..\") == -1 && result.IndexOf(@":\") == -1;
            }

            public static string GetRelativePath(string basePath, string path)
            {
                // '\'文字列を含まない場合、この関数は正しく動作を保証しません
                basePath = FileSystem.GetFullPath(basePath);
                path = FileSystem.GetFullPath(path);

                if (path == basePath) return ".";

                // The appended "\\ " leaves a trailing " " element in both arrays, which acts as a
                // sentinel that differs from any real name.
                string[] strgBase = (basePath + "\\ ").Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
                string[] strgTarget = (path + "\\ ").Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);

                // 相対性がない場合は簡略バージョン
                if (strgBase[0] != strgTarget[0]) return path;

                // 相対性あり・・・ここから本気（？で解析をば
                StringBuilder builder = new StringBuilder();
                // Trace: base [C:, a, b, " "] and target [C:, a, c, d, " "] first differ at index
                // 2, giving one "..\" then "c\d\", trimmed to "..\c\d"; base "C:\a" and target
                // "C:\a\b" give "b".
                Int32 idx = 1;
                do
                {
                    // The sentinel guarantees that a difference is found once the shorter path
                    // runs out, so the loop always returns.
                    if (strgBase[idx] != strgTarget[idx])
                    {
                        for (int up = idx; up < strgBase.Length - 1; up++)
                        {
                            builder.Append(@"..\");
                        }
                        for (int down = idx; down < strgTarget.Length - 1; down++)
                        {
                            builder.Append(strgTarget[down] + "\\");
                        }

                        string ret = builder.ToString();
                        // Drops the trailing backslash left by the last appended segment.
                        return ret.Substring(0, ret.Length - 1);
                    }
                    idx++;
                } while (true);
            }


            /// <summary>
            /// 指定したファイルが存在するか判定します。
            /// </summary>
            /// <param name="filePath">ファイルパス</param>
            /// <returns>
            /// true: ファイルが存在する<br />
            /// false: ファイルが存在しない
            /// </returns>
            public static bool Exists(string filePath)
            {
                return File.Exists(filePath);
            }

            /// <summary>
            /// ファイルの入力ストリームを開きます。
            /// </summary>
            /// <param name="filePath">ファイル名</param>
            /// <returns>指定したファイルの入力ストリーム</returns>
            public static Stream OpenFile(string filePath)
            {
                return File.OpenRead(filePath);
            }

            /// <summary>
            /// 指定したフォルダ以下のファイルの一覧を取得します。
            /// </summary>
            /// <param name="basePath">フォルダへのパス</param>
            /// <param name="pattern">検索パターン</param>
            /// <returns>該当するファイルのパスの一覧</returns>
            public static string[] GetFiles(string basePath, string pattern)
            {
                basePath = FileSystem.GetFullPath(basePath) + Path.DirectorySeparatorChar;
                try
                {
                    // Names come back relative to basePath; any exception, such as a missing
                    // directory, yields an empty array.
                    string[] files = Directory.GetFiles(basePath, pattern, SearchOption.AllDirectories);
                    for (int i = 0; i < files.Length; i++)
                    {
                        files[i] = files[i].Replace(basePath, "");
                    }
                    return files;
                }
                catch { }

                return new string[0];
            }

            public static string[] GetFiles(string basePath)
            {
                return GetFiles(basePath, "*.*");
            }


            public static void CreateDirectory(string dirPath)
            {
                dirPath = Path.GetFullPath(dirPath);
                string[] ps = dirPath.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
                // The root such as "C:\" is kept; each deeper level is created if it is missing.
                string P = ps[0] + @"\";

                for (int i = 1; i < ps.Length; i++)
                {
                    P = Path.Combine(P, ps[i]);
                    if (!Directory.Exists(P))
                        Directory.CreateDirectory(P);
                }
            }

            /// <summary>
            /// 指定したファイルの出力ストリームを作成して開きます。
            /// </summary>
            /// <param name="filePath">ファイル名</param>
            /// <returns>指定したファイルの出力ストリーム</returns>
            public static Stream CreateFile(string filePath)
            {
                return File.Create(filePath);
            }
        }
        #endregion
    }
    #endregion
}
