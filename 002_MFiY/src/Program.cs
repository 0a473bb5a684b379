/*
 * Sets up the game configuration, handles command-line switches, then shows the settings dialog
 * and starts the game. The title, 800x600 screen size, start scene and key bindings are all fixed
 * in code before any arguments are read.
 */
using System;
using System.Windows.Forms;
using Rentanix.GameSDK.GSystem;
using Rentanix.GameSDK.GSystem.Settings;
using Rentanix.GameSDK.Base;
using Rentanix.GameSDK.Base.IO;

namespace MFiY
{
    class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            // Relative asset paths such as "Music/forest_174006.ogg" resolve against this folder,
            // so the game finds its files even when launched from elsewhere.
            Environment.CurrentDirectory = Application.StartupPath;
            var gcfg = new GSDKConfig()
            {
                GameTitle = "Magical Festival in Yukatama",
                GameVersion = "0.02",
                GameAuthor = "Example Author",
                ScreenSize = new System.Drawing.Size(800, 600),
                FPS = 0,
                StartScene = new Scenes.CharaSele()
            };
            {
                gcfg.KeyConfig.Actions = new KCEntry[]
                {
                    new KCEntry("Up", 000),
                    new KCEntry("Down", 001),
                    new KCEntry("Left", 002),
                    new KCEntry("Right", 003),
                    null,
                    new KCEntry("□Spel", 004),
                    new KCEntry("×Shot", 005),
                    new KCEntry("△Clear", 006),
                    null
                };
                // Each player label appears twice, paired with a step of 8 (0, 8, 16, 24).
                gcfg.KeyConfig.Types = new KCEntry[]{
                    new KCEntry("1P",  0), new KCEntry("1P",  0), 
                    new KCEntry("2P",  8), new KCEntry("2P",  8), 
                    new KCEntry("3P", 16), new KCEntry("3P", 16), 
                    new KCEntry("4P", 24), new KCEntry("4P", 24)
                };
                gcfg.KeyConfig.Entries = new int[]
                {
                    256, 16843009, 33685762, 50528515, 84148487, 100991238, 117833988,
                    268435476, 285278242, 302120993, 318963747, 352583724, 369426477, 386269230,
                    537395712, 554238465, 571081218, 587923971, 621543943, 638386694, 655229444,
                    805830856, 822673616, 839516363, 856359117, 889978931, 906821684, 923664437,
                    1074791168, 1091633921, 1108476674, 1125319427, 1158939399, 1175782150, 1192624900,
                    1612186624, 1629029377, 1645872130, 1662714883, 1696334855, 1713177606, 1730020356
                };
            }
            // Switches are matched case-insensitively, so "-CONFIG" works too; arguments that
            // match no switch are ignored.
            for (int i = 0; i < args.Length; ++i)
            {
                switch (args[i].ToLower())
                {
                    case "/config":
                    case "-config":
                        // If the dialog is not answered Yes, the program exits. Otherwise parsing
                        // continues, and the dialog opens a second time before the game runs.
                        if (GSDK.Configure(gcfg) != DialogResult.Yes) return;
                        break;
                    case "/packdir":
                    case "-packdir":
                        Debug.OpenConsole();
                        // Every argument after the switch is treated as a directory to pack. For
                        // example, "-packdir a b" packs a and then b.
                        for (int j = i + 1; j < args.Length; ++j)
                        {
                            Debug.WriteLine("DirectoryPacker: " + args[j] + "をパック中...");
                            if (!System.IO.Directory.Exists(args[j]))
                            {
                                Debug.WriteLine("DirectoryPacker: 指定されたディレクトリは見つかりません。");
                                // A missing directory is reported and skipped, and packing goes on
                                // with the next argument.
                                continue;
                            }
                            PackfileIOPlugin.PackDirectory(args[j]);
                        }
                        // Packing mode never starts the game, even if a config switch came
                        // earlier.
                        return;
                    default:
                        break;
                }
            }
            Debug.OpenConsole();
            // The game runs only when the settings dialog is answered Yes.
            if (GSDK.Configure(gcfg) == DialogResult.Yes)
                GSDK.Run(gcfg);
        }
    }
}
