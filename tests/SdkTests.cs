/*
 * Tests SDK parts on their own, without the game loop: LinkedDictionary walks, task timing in
 * TaskController, DirectInput key names, folders packed into archives and read back, the Ogg
 * decoder's looping, and sound and music on a DSDevice bound to a form. Each test instance first
 * sets the current folder to the build output, because the sound tests open their files by
 * relative paths.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Rentanix.Audio;
using Rentanix.GameSDK.Base.IO;
using Rentanix.GameSDK.DirectInput;
using Rentanix.GameSDK.DirectSound;
using Rentanix.GameSDK.TaskSystem;
using Rentanix.GameSDK.TaskSystem.Library;
using Rentanix.GameSDK.Util;
using Xunit;

namespace Tests
{
	public class SdkTests
	{
		public SdkTests()
		{
			Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
		}

		private static List<string> Walk(LinkedDictionary<int, string> d)
		{
			var values = new List<string>();
			foreach (string v in d.Values) values.Add(v);
			return values;
		}

		[Fact]
		public void LinkedDictionaryWalkSkipsRemovedAndLeavesAddedForTheNextWalk()
		{
			var d = new LinkedDictionary<int, string>();
			d[1] = "a";
			d[2] = "b";
			d[3] = "c";
			var seen = new List<string>();
			// Removing b during the walk keeps it from being visited, and d, added during the
			// walk, shows up only in the next one.
			d.ForEach(v =>
			{
				seen.Add(v);
				if (v == "a")
				{
					d.Remove(2);
					d[4] = "d";
				}
			});
			Assert.Equal(new[] { "a", "c" }, seen);
			Assert.Equal(new[] { "a", "c", "d" }, Walk(d));
			d[3] = "e";
			// The comparer puts e first and calls every other pair equal; a stays before d, so the
			// sort keeps their order.
			d.Sort((x, y) => x == "e" ? -1 : y == "e" ? 1 : 0);
			var values = d.Values;
			// A Values taken after the sort begins at the new first value.
			Assert.True(values.MoveNext());
			Assert.Equal("e", values.Current);
			Assert.Equal(new[] { "e", "a", "d" }, Walk(d));
		}

		[Fact]
		public void SleepRunsItsChildAfterTheGivenFramesAndAChildIsDrawnOnlyOnceInitialized()
		{
			var tasks = new TaskController();
			int frame = 0, ranAt = -1;
			// Sleep(3) takes frames 1 to 3 and its child runs on frame 4; the loop goes on to
			// frame 6, and ranAt staying 4 shows it did not run again.
			tasks.AddTask(0, new Sleep(3)).AppendNext(new SimpleTask(() => ranAt = frame));
			for (frame = 1; frame <= 6; frame++) tasks.InternalAll();
			Assert.Equal(4, ranAt);

			// The parent exits in Internal, after the first pass, so its child is queued too late to be initialized that frame.
			var log = new List<string>();
			tasks.AddTask(0, new SimpleTask(() => { })).AppendNext(new DelegateTask(t => log.Add("Initialize"), null, t => log.Add("Draw"), null));
			for (frame = 1; frame <= 2; frame++)
			{
				tasks.InternalAll();
				tasks.DrawAll();
			}
			// Frame 1 draws nothing of the child; frame 2 initializes it and then draws it once.
			Assert.Equal(new[] { "Initialize", "Draw" }, log);
		}

		[Fact]
		public void KeyNamesOfKeysAndJoysticks()
		{
			Assert.Equal("Escape", DIDefines.GetKeyName((int)DIKeys.Escape, false));
			Assert.Equal("Joy2 Left", DIDefines.GetKeyName(0x202, false));
			Assert.Equal("Joy1 Button4", DIDefines.GetKeyName(0x107, false));
			// With false, an unknown code gets a fixed fallback name; with true, it gets the code
			// in four hex digits.
			Assert.Equal("え？", DIDefines.GetKeyName(0xff, false));
			Assert.Equal("0x00FF", DIDefines.GetKeyName(0xff, true));
		}

		[Fact]
		public void PackedFolderReadsBackTheSameBytesWithAndWithoutKey()
		{
			// The archives are looked up in the folder given, whatever the current folder is.
			string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(Path.Combine(root, "data", "sub"));
			byte[] a = new byte[5000];
			new Random(1).NextBytes(a);
			File.WriteAllBytes(Path.Combine(root, "data", "a.bin"), a);
			File.WriteAllText(Path.Combine(root, "data", "sub", "b.txt"), "plain text in the archive");
			try
			{
				foreach (int key in new[] { 0, 12345 })
				{
					CryptStream.CryptKey = key;
					PackfileIOPlugin.PackDirectory(Path.Combine(root, "data"));
					string archive = File.ReadAllText(Path.Combine(root, "data" + PackfileIOPlugin.EXT));
					// With key 0 the archive holds the text as written; with key 12345 it does
					// not.
					Assert.Equal(key == 0, archive.Contains("plain text in the archive"));

					var reader = new GSDK3ArchiveReader.ArchiveReader(root, PackfileIOPlugin.EXT);
					Assert.Equal(a, ReadAll(reader.OpenFile("data/a.bin")));
					// The lookup finds sub through SUB, so folder names in paths match regardless
					// of case.
					Assert.Equal("plain text in the archive", System.Text.Encoding.UTF8.GetString(ReadAll(reader.OpenFile("data/SUB/b.txt"))));
					Assert.False(reader.Exists("data/c.bin"));
				}
			}
			finally
			{
				// CryptStream.CryptKey is static, so it is reset for later tests.
				CryptStream.CryptKey = 0;
				Directory.Delete(root, true);
			}
		}

		private static byte[] ReadAll(Stream stream)
		{
			using (var copy = new MemoryStream())
			{
				stream.CopyTo(copy);
				stream.Dispose();
				return copy.ToArray();
			}
		}

		/// <summary>
		/// Loops because a Read may return fewer bytes than asked for, then views the bytes as
		/// 16-bit samples in machine byte order.
		/// </summary>
		private static short[] Read(Stream stream, int samples)
		{
			byte[] bytes = new byte[samples * 2];
			int total = 0, read;
			while (total < bytes.Length && (read = stream.Read(bytes, total, bytes.Length - total)) > 0) total += read;
			Assert.Equal(bytes.Length, total);
			short[] result = new short[samples];
			Buffer.BlockCopy(bytes, 0, result, 0, bytes.Length);
			return result;
		}

		private static void AssertSameSound(short[] expected, short[] actual)
		{
			Assert.Equal(expected.Length, actual.Length);
			for (int i = 0; i < expected.Length; i++) Assert.InRange(actual[i], expected[i] - 2, expected[i] + 2);
		}

		[Fact]
		public void OggStreamGoesBackToTheLoopSample()
		{
			short[] all;
			using (var once = new OggDecodeStream(File.OpenRead("Data/tone.ogg"), -1))
			{
				all = Read(once, (int)once.Length / 2);
				// Created with -1, the stream ends after Length bytes, and a further Read returns
				// 0.
				Assert.Equal(0, once.Read(new byte[4], 0, 4));
			}
			using (var atEnd = new OggDecodeStream(File.OpenRead("Data/tone.ogg"), 5000))
			{
				Read(atEnd, all.Length);
				// With 5000, the stream goes on past its end with the values from 5000: samples
				// 5000 to 8999 of the full decode.
				AssertSameSound(all.Skip(5000).Take(4000).ToArray(), Read(atEnd, 4000));
			}
			using (var atLoopFrom = new OggDecodeStream(File.OpenRead("Data/tone.ogg"), 5000, 15000))
			{
				Read(atLoopFrom, 15000);
				// With 15000 as the third argument, the jump back to 5000 comes after 15000 values
				// instead of at the end.
				AssertSameSound(all.Skip(5000).Take(4000).ToArray(), Read(atLoopFrom, 4000));
			}
		}

		[Fact]
		public void SoundLoadsWaveOrOggAndRefusesOtherFiles()
		{
			using (var form = new Form())
			using (var device = new DSDevice(form))
			{
				var wave = new DSSound("Sounds/go.wav");
				wave.Load(device);
				var ogg = new DSSound("Sounds/pi76.ogg");
				ogg.Load(device);
				ogg.Play();
				Assert.True(ogg.Playing);
				Assert.Throws<ArgumentException>(() => new DSSound("Textures/help.png").Load(device));
			}
		}

		[Fact]
		public void MusicFadesInAndStopFadeOutStopsAndRewinds()
		{
			using (var form = new Form())
			using (var device = new DSDevice(form))
			{
				var music = new DSMusic("Music/summerwind.ogg", 0);
				music.Load(device);
				var clock = System.Diagnostics.Stopwatch.StartNew();
				music.PlayFadeIn(200);
				Assert.True(SpinWait.SpinUntil(() => music.Playing && music.InternalVolume > 0.999, 3000));
				Thread.Sleep(300);
				Assert.NotEqual(0, music.PlayPositionSample);

				// Past the first half of the double buffer (1.5 s at 44.1 kHz stereo) the position is still the time played.
				Thread.Sleep(Math.Max(0, 2000 - (int)clock.ElapsedMilliseconds));
				// Samples divided by 44100 per second give milliseconds, so 88200 samples is 2000
				// ms; both readings must lie between 500 ms before the first clock reading and the
				// second.
				double before = clock.Elapsed.TotalMilliseconds, time = music.PlayPositionTime, sample = music.PlayPositionSample * 1000.0 / 44100;
				double after = clock.Elapsed.TotalMilliseconds;
				Assert.InRange(time, before - 500, after);
				Assert.InRange(sample, before - 500, after);
				music.StopFadeOut(200);
				Assert.True(SpinWait.SpinUntil(() => !music.Playing, 3000));
				// After the fade-out stops it, the position returns to 0 and the volume ends near
				// 0.
				Assert.True(SpinWait.SpinUntil(() => music.PlayPositionSample == 0, 1000));
				Assert.True(music.InternalVolume < 0.001);
			}
		}
	}
}
