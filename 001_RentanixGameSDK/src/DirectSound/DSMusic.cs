/*
 * Streams an Ogg Vorbis file, or an MP3 file when Ogg decoding fails, through a DirectSound buffer
 * split into two halves of BufferSize bytes. Load opens the decoder and fills the first half. Play
 * starts a control thread that every 10 ms runs the current fade step and refills whichever half
 * is not playing. decodedBytes and playingBufferIndex record that refilling, and the position
 * properties use them to map the hardware cursor to stream time.
 */
using System;
using System.IO;
using System.Threading;
using Microsoft.DirectX.DirectSound;
using Rentanix.Audio;
using Rentanix.GameSDK.Base.IO;
using Rentanix.WinMM;

namespace Rentanix.GameSDK.DirectSound {
	/// <summary>
	/// MP3/Ogg Vorbisストリーム再生を行うバッファ
	/// </summary>
	public class DSMusic : DSBuffer {
		/// <summary>バッファサイズ</summary>
		private const int BufferSize = 1024*256;

		/// <summary>制御用スレッド</summary>
		private Thread ControlThread = null;
		/// <summary>オーディオデコード用ストリーム</summary>
		private volatile Stream waveStream = null;
		/// <summary>フェード処理用</summary>
		private volatile FadingFunc fadingfunc = null;

		/// <summary>再生中バッファ番号</summary>
		private volatile int playingBufferIndex = 0;
		/// <summary>デコード済みバイト数</summary>
		private volatile int decodedBytes = 0;

		/// <summary>パス</summary>
		private string path;
		/// <summary>
		/// コンストラクタ
		/// OggVorbisは自動ループ
		/// </summary>
		/// <param name="path">ファイルパス</param>
		public DSMusic(string path) : this(path, -1, -1) {}
		/// <summary>
		/// コンストラクタ
		/// OggVorbisは指定位置までで自動ループ
		/// </summary>
		/// <param name="path">ファイルパス</param>
		/// <param name="loopTo">指定位置(秒)</param>
		public DSMusic(string path, int loopTo) : this(path, loopTo, -1) {}
		/// <summary>
		/// コンストラクタ
		/// OggVorbisは指定位置まで再生後、指定位置へ戻す
		/// </summary>
		/// <param name="path">ファイルパス</param>
		/// <param name="loopTo">指定位置1(秒)</param>
		/// <param name="loopFrom">指定位置2(秒)</param>
		public DSMusic(string path, int loopTo, int loopFrom) {
			this.path = path;
			this.loopTo = loopTo;
			this.loopFrom = loopFrom;
		}
		/// <summary>
		/// 再生ポジション(ミリ秒)
		/// </summary>
		public double PlayPositionTime {
			get {
				// Subtracting the whole buffer from decodedBytes gives the stream offset of the
				// older half, and the modulo turns the cursor into an offset inside that half.
				// Take B = 262144: with index 1 and decodedBytes 2B, a cursor of 1000 gives 1000;
				// with index 0 and decodedBytes 3B, a cursor of B + 50 gives B + 50.
				int playPosition = this.decodedBytes - BufferSize*2 + (this.buffer.PlayPosition + BufferSize - BufferSize*this.playingBufferIndex) % (BufferSize*2);
				return 1000.0*playPosition/this.buffer.Format.AverageBytesPerSecond;
			}
		}
		/// <summary>
		/// 再生ポジション(Sample)
		/// </summary>
		public long PlayPositionSample {
			get {
				int playPosition = this.decodedBytes - BufferSize*2 + (this.buffer.PlayPosition + BufferSize - BufferSize*this.playingBufferIndex) % (BufferSize*2);
				// Uses the same byte offset as PlayPositionTime, divided by BlockAlign, which is
				// the number of bytes in one sample frame across all channels.
				return playPosition / this.buffer.Format.BlockAlign;
			}
		}
		/// <summary>ループ開始位置</summary>
		private int loopTo = -1;
		/// <summary>ループ終了位置</summary>
		private int loopFrom = -1;

		/// <summary>
		/// バッファを初期化してサウンドセッションに関連付ける
		/// </summary>
		/// <param name="directSound">DirectSound Device</param>
		public void Load(DSDevice directSound){
			lock(this){
				if(this.buffer != null){
					return;
				}

				this.directSound = directSound;
				try {
					// -1 marks an unset loop point, and loopFrom is passed on only when loopTo is
					// also set.
					if(this.loopTo != -1 && this.loopFrom != -1){
						this.waveStream = new OggDecodeStream(FileIO.Open(this.path), this.loopTo, this.loopFrom);
					} else if(this.loopTo != -1){
						this.waveStream = new OggDecodeStream(FileIO.Open(this.path), this.loopTo);
					} else {
						this.waveStream = new OggDecodeStream(FileIO.Open(this.path));
					}
					OggDecodeStream oggStream = (OggDecodeStream)this.waveStream;

					InitializeBuffer(oggStream.SamplesPerSecond, oggStream.Channels, oggStream.BitsPerSample);
				} catch {
					// OggVorbisの読み込みに失敗したらMP3に切り替え
					this.waveStream = new Rentanix.WinMM.AcmMP3Decoder.MP3DecodeStream(FileIO.Open(this.path));

					// The MP3 path uses a fixed format of 44100 Hz, 2 channels and 16 bits instead
					// of reading one from the stream.
					InitializeBuffer(44100, 2, 16);
				}

				ControlThread = new Thread(new ThreadStart(this.ControlThreadFunc));
				ControlThread.Name = "DirectSound ControlThread [" + path + "]";

				directSound.AssociateResource(this);
			}
		}
		/// <summary>
		/// バッファを初期化する
		/// </summary>
		/// <param name="freq">サンプリング周波数</param>
		/// <param name="channels">チャンネル数</param>
		/// <param name="bps">量子化ビット数</param>
		private void InitializeBuffer(int freq, int channels, int bps){
			using(BufferDescription desc = new BufferDescription()){
				desc.CanGetCurrentPosition	= true;
				desc.ControlFrequency		= true;
				desc.ControlPan				= true;
				desc.ControlVolume			= true;
				desc.GlobalFocus			= true;
				desc.ControlEffects			= true;
				// The buffer holds two halves, 512 KiB in all, so one half can be refilled while
				// the other plays.
				desc.BufferBytes			= BufferSize*2;
				desc.Format					= CreateWaveFormat(freq, channels, bps); 

				this.buffer					= new SecondaryBuffer(desc, this.directSound.Device);
				// Only the first half is filled here. The control thread writes the second half on
				// its first pass, because the cursor starts below BufferSize while the index is 0.
				this.buffer.Write(0, this.waveStream, BufferSize, LockFlag.None);
				this.decodedBytes			+= BufferSize;

				desc.Dispose();
			}
		}
		/// <summary>
		/// 制御用スレッド
		/// </summary>
		private void ControlThreadFunc(){
			Thread.CurrentThread.Priority = ThreadPriority.AboveNormal;
			lock(this){
				// With looping playback the cursor wraps from the buffer end back to 0, and both
				// refill branches below depend on that.
				this.buffer.Play(0, BufferPlayFlags.Looping);
			}
			while(this.Playing){
				Thread.Sleep(10);
				lock(this){
					if(fadingfunc != null){
						fadingfunc();
					}
					// Refills the half the cursor has just left. While the cursor is in half 0,
					// half 1 is written and the index becomes 1. Half 0 is then refilled only
					// after the cursor crosses into half 1.
					if(this.playingBufferIndex == 0 && this.buffer.PlayPosition < BufferSize){
						this.buffer.Write(BufferSize, this.waveStream, BufferSize, LockFlag.None);
						this.decodedBytes	+= BufferSize;
						this.playingBufferIndex = 1;
					} else if(this.playingBufferIndex == 1 && this.buffer.PlayPosition >= BufferSize){
						this.buffer.Write(0, this.waveStream, BufferSize, LockFlag.None);
						this.decodedBytes	+= BufferSize;
						this.playingBufferIndex = 0;
					}
				}
			}
		}
		/// <summary>
		/// 再生
		/// </summary>
		public void Play() {
			lock(this){
				if(this.Playing){
					return;
				}
				// A new thread is started for each Play because a finished Thread cannot be
				// restarted.
				this.ControlThread = new Thread(new ThreadStart(this.ControlThreadFunc));
				this.ControlThread.Start();
			}
		}
		/// <summary>
		/// 停止(ポジションは保持)
		/// </summary>
		public void Pause() {
			lock(this){
				this.buffer.Stop();
				fadingfunc = null;
			}
		}
		/// <summary>
		/// 停止(ポジションをリセット)
		/// </summary>
		public void Stop() {
			lock(this){
				this.buffer.Stop();
				// Rewinding the cursor and the decoder, zeroing decodedBytes and refilling half 0
				// restore the state Load leaves, so the position properties read 0 again.
				this.buffer.SetCurrentPosition(0);
				this.waveStream.Seek(0, SeekOrigin.Begin);
				this.decodedBytes		= 0;
				this.buffer.Write(0, this.waveStream, BufferSize, LockFlag.None);
				this.decodedBytes		+= BufferSize;
				this.playingBufferIndex	= 0;
				fadingfunc = null;
			}
		}
		/// <summary>
		/// フェードイン再生
		/// </summary>
		/// <param name="ms">時間(ms)</param>
		/// <param name="fromPan">定位</param>
		public void PlayFadeIn(int ms, double fromPan = 0.0){
			this.Pan = fromPan;
			this.InternalVolume = 0.0;
			// The fade goes from silence to full volume and moves the pan from fromPan to the
			// centre. It is set before Play, so the first control-thread pass already applies it.
			this.Fade(ms, 1.0, 0.0);
			this.Play();
		}
		/// <summary>
		/// フェードアウトして停止(ポジションを保持)
		/// </summary>
		/// <param name="ms">時間(ms)</param>
		/// <param name="toPan">定位</param>
		public void PauseFadeOut(int ms, double toPan){
			// After the last fade step, the delegate becomes Pause, and the control thread calls
			// it on its next pass.
			this.Fade(ms, 0.0, toPan, new FadingFunc(this.Pause));
		}
		/// <summary>
		/// フェードアウトして停止(ポジションをリセット)
		/// </summary>
		public void StopFadeOut(int ms, double toPan = 0.0){
			this.Fade(ms, 0.0, toPan, new FadingFunc(this.Stop));
		}
		/// <summary>
		/// フェード
		/// </summary>
		/// <param name="ms">時間(ミリ秒)</param>
		/// <param name="toVol">目的ボリューム</param>
		/// <param name="toPan">目的定位</param>
		public void Fade(int ms, double toVol, double toPan) {
			Fade(ms, toVol, toPan, null);
		}
		/// <summary>
		/// フェーディング用デリゲート
		/// </summary>
		private delegate void FadingFunc();
		/// <summary>
		/// フェード
		/// </summary>
		/// <param name="ms">時間(ミリ秒)</param>
		/// <param name="toVol">目的ボリューム</param>
		/// <param name="toPan">目的定位</param>
		/// <param name="func">終了時に呼ばれるデリゲート</param>
		private void Fade(int ms, double toVol, double toPan, FadingFunc func) {
			lock(this){
				toPan = Math.Min(Math.Max(toPan, -1.0), 1.0);
				toVol = Math.Min(Math.Max(toVol,  0.0), 1.0);
				ms    = Math.Max(0, ms);
				// There is one step per 10 ms tick, plus one. For ms = 1000, counter is 101, so a
				// fade from 1.0 to 0.0 lowers the volume by 1/101 each tick. For ms = 0 there is a
				// single step straight to the target.
				int counter = ms/10 + 1;
				double deltaVol = (toVol - this.InternalVolume)/counter;
				double deltaPan = (toPan - this.Pan)/counter;
				// On the last step the closure replaces fadingfunc with func, which is null for a
				// plain Fade, so the fading stops.
				this.fadingfunc = delegate() {
					this.InternalVolume += deltaVol;
					this.Pan            += deltaPan;
					if(--counter == 0) {
						this.fadingfunc = func;
					}
				};
			}
		}
		/// <summary>
		/// 関連付けを解除しバッファを解放する
		/// </summary>
		protected override void Release(){
			// A running control thread is faded out over 1000 ms and then given up to 1200 sleeps
			// of 1 ms to end before its reference is dropped.
			if(this.ControlThread != null && this.ControlThread.IsAlive){
				this.StopFadeOut(1000, 0.0);
				for(int i=0; this.ControlThread.IsAlive && i<1200; i++){
					Thread.Sleep(1);
				}
				this.ControlThread = null;
			}
			if(this.waveStream != null){
				// Errors from closing the stream or from disposing the buffer are ignored, and
				// each field is cleared only when its call succeeds.
				try {
					this.waveStream.Close();
					this.waveStream = null;
				} catch {}
			}
			if(this.buffer != null){
				try {
					this.buffer.Stop();
					this.buffer.Dispose();
					this.buffer = null;
				} catch {}
			}
		}
	}
}
