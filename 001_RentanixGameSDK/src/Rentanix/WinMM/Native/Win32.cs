/*
 * Declares the P/Invoke surface for the winmm.dll waveform, MIDI and mixer APIs and the
 * msacm32.dll audio compression (ACM) APIs, along with struct layouts and flag and message
 * constants that match the native definitions. The only state is a set of cached Marshal.SizeOf
 * values, which callers pass as the cb arguments and cbStruct fields the native calls check. Wave
 * output runs in this order: waveOutOpen with a WaveFormatEx and a callback flag, then
 * waveOutPrepareHeader and waveOutWrite for each buffer, then waiting for MM_WOM_DONE, then
 * waveOutUnprepareHeader, and finally waveOutReset and waveOutClose. Input follows the same
 * pattern with waveInAddBuffer, waveInStart and MM_WIM_DATA. The Int32 results are MMRESULT codes
 * where MMSYSERR_NOERROR means success, while the GetNumDevs calls return a device count.
 */
namespace Rentanix.WinMM.Native
{
	using System;
	using System.Runtime.InteropServices;
	using System.Security;

	/// <summary>
	/// In .NET Framework this attribute drops the per-call security stack walk for every extern in
	/// the class, which matters for calls made per buffer or per MIDI message.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	static public class Win32
	{
		#region Common constants

		/// <summary>
		/// These are the fdwOpen flags that tell the open calls how to read dwCallback:
		/// CALLBACK_FUNCTION means it is a native-callable function pointer, such as a marshalled
		/// delegate, and CALLBACK_WINDOW means it is a window handle that receives the MM_*
		/// messages below.
		/// </summary>
		public const Int32 CALLBACK_FUNCTION = 0x00030000;
		public const Int32 CALLBACK_WINDOW = 0x00010000;
		/// <summary>
		/// Every Int32 result from winmm and msacm32 is compared against this value, and any
		/// nonzero value is an MMSYSERR error code.
		/// </summary>
		public const Int32 MMSYSERR_NOERROR = 0;

		#endregion

		#region WAVE constants

		/// <summary>
		/// This is the message delivered to the callback when waveOutWrite has finished with a
		/// header; only after it arrives may the header be unprepared or reused. MM_WIM_DATA plays
		/// the same role for filled input buffers.
		/// </summary>
		public const Int32 MM_WOM_DONE = 0x000003BD;
		public const Int32 MM_WIM_DATA = 0x000003C0;
		public const Int32 WAVE_FORMAT_PCM = 1;

		#endregion

		#region MIDI constants

		/// <summary>
		/// MM_MIM_DATA carries a packed short message in its parameter, while MM_MIM_LONGDATA
		/// returns a buffer that was queued with midiInAddBuffer.
		/// </summary>
		public const Int32 MM_MOM_DONE = 0x000003C9;
		public const Int32 MM_MIM_DATA = 0x000003C3;
		public const Int32 MM_MIM_LONGDATA = 0x000003C4;

		#endregion

		#region WAVE structures

		/// <summary>
		/// The field order and sizes mirror the native WAVEFORMATEX, so the struct can be passed by
		/// ref straight to waveOutOpen, waveInOpen and the ACM calls.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		public struct WaveFormatEx
		{
			public Int16 wFormatTag;
			public Int16 nChannels;
			public Int32 nSamplesPerSec;
			public Int32 nAvgBytesPerSec;
			public Int16 nBlockAlign;
			public Int16 wBitsPerSample;
			public Int16 cbSize;

			/// <summary>
			/// Builds an uncompressed PCM format from three numbers and derives the rest. For
			/// example, 44100 Hz, 16 bits and 2 channels give nBlockAlign 4 and nAvgBytesPerSec
			/// 176400.
			/// </summary>
			public WaveFormatEx(Int32 SamplesPerSec, Int32 BitsPerSample, Int32 Channels)
			{
				this.wFormatTag = WAVE_FORMAT_PCM;
				this.nSamplesPerSec = SamplesPerSec;
				this.nChannels = (short)Channels;
				this.wBitsPerSample = (short)BitsPerSample;
				// The bytes per sample frame are the channels times the bits, shifted right by 3
				// to divide by 8. Stereo 16-bit gives 32 >> 3 = 4, and mono 8-bit gives 1. A bit
				// depth that is not a multiple of 8 has its remainder dropped, so 12-bit mono
				// gives 1.
				this.nBlockAlign = (short)((Channels * BitsPerSample) >> 3);
				// The byte rate is the frame rate times the frame size, so any change to
				// nBlockAlign carries through here.
				this.nAvgBytesPerSec = SamplesPerSec * this.nBlockAlign;
				this.cbSize = 0;
			}
		}

		/// <summary>
		/// This struct is a WAVEFORMATEX header followed by the MPEG Layer-3 extension fields. It
		/// is the source format for acmFormatSuggest and acmStreamOpen when compressed audio is
		/// decoded to PCM.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		public struct MPEGLayer3WaveFormat
		{
			public Int16 wFormatTag;
			public Int16 nChannels;
			public Int32 nSamplesPerSec;
			public Int32 nAvgBytesPerSec;
			public Int16 nBlockAlign;
			public Int16 wBitsPerSample;
			public Int16 cbSize;
			public Int16 wID;
			public UInt32 fdwFlags;
			public Int16 nBlockSize;
			public Int16 nFramesPerBlock;
			public Int16 nCodecDelay;

			/// <summary>
			/// Builds a constant-bitrate MP3 format from the sample rate, the kilobits per second
			/// and the channel count. There is no bit depth for compressed data, so wBitsPerSample
			/// is 0 and nBlockAlign is 1.
			/// </summary>
			public MPEGLayer3WaveFormat(Int32 SamplesPerSec, Int32 Kbps, Int32 Channels)
			{
				this.wFormatTag = 0x55;
				this.nSamplesPerSec = SamplesPerSec;
				this.nChannels = (short)Channels;
				this.wBitsPerSample = 0;
				this.nBlockAlign = 1;
				// The byte rate is the kilobit rate times 1000, divided by 8 bits per byte. For
				// example, 128 kbps gives 128000 / 8 = 16000 bytes per second.
				this.nAvgBytesPerSec = Kbps * 1000 / 8;
				// cbSize counts the extension bytes after the base fields: wID (2), fdwFlags (4),
				// nBlockSize (2), nFramesPerBlock (2) and nCodecDelay (2), which add up to 12.
				this.cbSize = 12;
				this.wID = 1; //MPEGLAYER3_ID_MPEG
				this.fdwFlags = 2; //MPEGLAYER3_FLAG_PADDING_off
				// The frame size is 144 × bitrate / sample rate, using integer division. For
				// example, 128 kbps at 44100 Hz gives 18432000 / 44100 = 417.
				this.nBlockSize = (short)(144 * Kbps * 1000 / SamplesPerSec);
				this.nFramesPerBlock = 1;
				this.nCodecDelay = 1393;
			}
		}

		/// <summary>
		/// This struct mirrors the WAVEHDR block that describes one wave buffer. lpData must point
		/// to memory that stays at a fixed address from prepare until the buffer is reported done.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		public struct WaveHeader
		{
			/// <summary>
			/// dwBufferLength holds the size of the buffer at lpData in bytes. For input,
			/// dwBytesRecorded is filled in by the driver with how much of that buffer actually
			/// holds data.
			/// </summary>
			public IntPtr lpData;
			public UInt32 dwBufferLength;
			public UInt32 dwBytesRecorded;
			/// <summary>
			/// dwUser is an opaque value that the driver hands back unchanged, so callers can use
			/// it to find their own buffer object when the done message arrives. dwFlags holds
			/// driver-maintained state bits such as prepared and done.
			/// </summary>
			public IntPtr dwUser;
			public UInt32 dwFlags;
			public UInt32 dwLoops;
			public IntPtr lpNext;
			public Int32 reserved;
		}

		/// <summary>
		/// Each SizeOf field is computed once at type initialization and passed as the size
		/// argument, for example cbwh in the header calls, so that a layout change here is picked
		/// up automatically.
		/// </summary>
		public static readonly Int32 SizeOfWaveHeader =
			Marshal.SizeOf(typeof(WaveHeader));
		public static readonly Int32 SizeOfWaveFormatEx =
			Marshal.SizeOf(typeof(WaveFormatEx));

		/// <summary>
		/// szPname is marshalled as a fixed 32-character ANSI buffer that is converted to a managed
		/// string on return. dwFormats and dwSupport are bit masks of the standard formats and
		/// optional features.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		public struct WaveOutCaps
		{
			public UInt16 wMid;
			public UInt16 wPid;
			public UInt32 vDriverVersion;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public String szPname;
			public UInt32 dwFormats;
			public UInt16 wChannels;
			public UInt16 wReserved1;
			public UInt32 dwSupport;
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		public struct WaveInCaps
		{
			public UInt16 wMid;
			public UInt16 wPid;
			public UInt32 vDriverVersion;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public String szPname;
			public UInt32 dwFormats;
			public UInt16 wChannels;
			public UInt16 wReserved1;
		}

		public static readonly Int32 SizeOfWaveOutCaps =
			Marshal.SizeOf(typeof(WaveOutCaps));
		public static readonly Int32 SizeOfWaveInCaps = 
			Marshal.SizeOf(typeof(WaveInCaps));

		#endregion

		#region WAVE functions

		/// <summary>
		/// The device IDs accepted by the GetDevCaps and Open calls range from 0 to this count
		/// minus 1, and a count of 0 means there are no devices.
		/// </summary>
		[DllImport("winmm.dll", EntryPoint = "waveOutGetNumDevs")]
		public static extern UInt32 waveOutGetNumDevs();

		/// <summary>
		/// Callers should pass SizeOfWaveOutCaps as cbwoc. The out struct is only meaningful when
		/// the result is MMSYSERR_NOERROR.
		/// </summary>
		[DllImport("winmm.dll", EntryPoint = "waveOutGetDevCaps")]
		public static extern Int32 waveOutGetDevCaps(UInt32 uDeviceID,
			out WaveOutCaps pwoc, Int32 cbwoc);

		/// <summary>
		/// On success, phwo receives the handle used by every later waveOut call. fdwOpen combines
		/// a CALLBACK_* flag with dwCallback, and dwCallbackInstance is passed back to a callback
		/// function unchanged.
		/// </summary>
		[DllImport("winmm.dll", EntryPoint = "waveOutOpen")]
		public static extern Int32 waveOutOpen(out IntPtr phwo,
			UInt32 uDeviceID, ref WaveFormatEx pwfx,
			IntPtr dwCallback, IntPtr dwCallbackInstance, Int32 fdwOpen);
		/// <summary>
		/// Every buffer-header function comes in two overloads. The ref overload keeps the managed
		/// struct in place only for the duration of the call. The IntPtr overload takes a header
		/// the caller holds at a fixed address, for example in unmanaged memory, which is needed
		/// for waveOutWrite and waveInAddBuffer because the driver writes to the header after the
		/// call returns.
		/// </summary>
		[DllImport("winmm.dll", EntryPoint = "waveOutPrepareHeader")]
		public static extern Int32 waveOutPrepareHeader(IntPtr hwo,
			ref WaveHeader pwh, Int32 cbwh);
		[DllImport("winmm.dll", EntryPoint = "waveOutPrepareHeader")]
		public static extern Int32 waveOutPrepareHeader(IntPtr hwo,
			IntPtr pwh, Int32 cbwh);

		/// <summary>
		/// The buffer is queued and the call returns at once. Completion is signalled later through
		/// MM_WOM_DONE, so the same header must not be written again before then.
		/// </summary>
		[DllImport("winmm.dll", EntryPoint = "waveOutWrite")]
		public static extern Int32 waveOutWrite(IntPtr hwo,
			ref WaveHeader pwh, Int32 cbwh);
		[DllImport("winmm.dll", EntryPoint = "waveOutWrite")]
		public static extern Int32 waveOutWrite(IntPtr hwo,
			IntPtr pwh, Int32 cbwh);

		/// <summary>
		/// This must come after the buffer is done or after waveOutReset, and it must come before
		/// the buffer memory is freed.
		/// </summary>
		[DllImport("winmm.dll", EntryPoint = "waveOutUnprepareHeader")]
		public static extern Int32 waveOutUnprepareHeader(IntPtr hwo,
			ref WaveHeader pwh, Int32 cbwh);
		[DllImport("winmm.dll", EntryPoint = "waveOutUnprepareHeader")]
		public static extern Int32 waveOutUnprepareHeader(IntPtr hwo,
			IntPtr pwh, Int32 cbwh);

		/// <summary>
		/// Stops playback and marks every queued buffer done so it can be unprepared. The usual
		/// order is reset, then unprepare each header, then waveOutClose.
		/// </summary>
		[DllImport("winmm.dll", EntryPoint = "waveOutReset")]
		public static extern Int32 waveOutReset(IntPtr hwo);

		[DllImport("winmm.dll", EntryPoint = "waveOutClose")]
		public static extern Int32 waveOutClose(IntPtr hwo);

		/// <summary>
		/// The waveIn functions below mirror the waveOut set, with the same handle, header and
		/// sizing rules.
		/// </summary>
		[DllImport("winmm.dll", EntryPoint = "waveInGetNumDevs")]
		public static extern UInt32 waveInGetNumDevs();

		[DllImport("winmm.dll", EntryPoint = "waveInGetDevCaps")]
		public static extern Int32 waveInGetDevCaps(UInt32 uDeviceID,
			out WaveInCaps pwic, Int32 cbwic);

		/// <summary>
		/// The WaveFormatEx passed here fixes the format of every recorded buffer. For example, a
		/// 44100 Hz stereo 16-bit format fills 176400 bytes per second.
		/// </summary>
		[DllImport("winmm.dll", EntryPoint = "waveInOpen")]
		public static extern Int32 waveInOpen(out IntPtr phwi,
			UInt32 uDeviceID, ref WaveFormatEx pwfx,
			IntPtr dwCallback, IntPtr dwCallbackInstance, Int32 fdwOpen);
		[DllImport("winmm.dll", EntryPoint = "waveInPrepareHeader")]
		public static extern Int32 waveInPrepareHeader(IntPtr hwi,
			ref WaveHeader pwh, Int32 cbwh);
		[DllImport("winmm.dll", EntryPoint = "waveInPrepareHeader")]
		public static extern Int32 waveInPrepareHeader(IntPtr hwi,
			IntPtr pwh, Int32 cbwh);

		/// <summary>
		/// Queues an empty prepared buffer for recording. The buffer comes back through MM_WIM_DATA
		/// with dwBytesRecorded set, and it can then be added again.
		/// </summary>
		[DllImport("winmm.dll", EntryPoint = "waveInAddBuffer")]
		public static extern Int32 waveInAddBuffer(IntPtr hwi,
			ref WaveHeader pwh, Int32 cbwh);
		[DllImport("winmm.dll", EntryPoint = "waveInAddBuffer")]
		public static extern Int32 waveInAddBuffer(IntPtr hwi,
			IntPtr pwh, Int32 cbwh);

		[DllImport("winmm.dll", EntryPoint = "waveInUnprepareHeader")]
		public static extern Int32 waveInUnprepareHeader(IntPtr hwi,
			ref WaveHeader pwh, Int32 cbwh);
		[DllImport("winmm.dll", EntryPoint = "waveInUnprepareHeader")]
		public static extern Int32 waveInUnprepareHeader(IntPtr hwi,
			IntPtr pwh, Int32 cbwh);

		/// <summary>
		/// Recording only starts once this is called, so buffers are normally added first to avoid
		/// losing input.
		/// </summary>
		[DllImport("winmm.dll", EntryPoint = "waveInStart")]
		public static extern Int32 waveInStart(IntPtr hwi);

		/// <summary>
		/// Returns every pending input buffer, including partly filled ones, marked as done. This
		/// lets them be unprepared before waveInClose.
		/// </summary>
		[DllImport("winmm.dll", EntryPoint = "waveInReset")]
		public static extern Int32 waveInReset(IntPtr hwi);

		[DllImport("winmm.dll", EntryPoint = "waveInClose")]
		public static extern Int32 waveInClose(IntPtr hwi);
		#endregion

		#region MIDI structures
		/// <summary>
		/// This struct mirrors MIDIHDR for long (system-exclusive) messages. dwOffset reports how
		/// far the driver has processed the buffer, and the last field is a fixed array of 8
		/// pointer-sized entries.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		public struct MidiHeader
		{
			public IntPtr lpData;
			public UInt32 dwBufferLength;
			public UInt32 dwBytesRecorded;
			public IntPtr dwUser;
			public UInt32 dwFlags;
			public IntPtr lpNext;
			public IntPtr reserved;
			public UInt32 dwOffset;
			/// <summary>
			/// The array must hold exactly 8 entries for the struct to marshal at its full native
			/// size, which SizeOfMidiHeader also reflects.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)] public IntPtr[] dwReserved;
		}
		#endregion

		#region MIDI functions
		[DllImport("winmm.dll", EntryPoint = "midiOutGetNumDevs")]
		public static extern UInt32 midiOutGetNumDevs();
		/// <summary>
		/// Callers should pass SizeOfMidiOutCaps as cbMidiOutCaps. The struct declaration appears
		/// further down in this class.
		/// </summary>
		[DllImport("winmm.dll", EntryPoint = "midiOutGetDevCaps")]
		public static extern Int32 midiOutGetDevCaps(UInt32 uDeviceID, out MidiOutCaps lpMidiOutCaps, Int32 cbMidiOutCaps);
		[DllImport("winmm.dll", EntryPoint = "midiOutOpen")]
		public static extern Int32 midiOutOpen(out IntPtr lphmo, UInt32 uDeviceID, IntPtr dwCallback, IntPtr dwCallbackInstance, UInt32 dwFlags);
		/// <summary>
		/// dwMsg packs a short message with the status byte in the low byte, the first data byte
		/// next, and the second data byte above that. For example, note-on for channel 0, note 60,
		/// velocity 100 is 0x90 | (60 &lt;&lt; 8) | (100 &lt;&lt; 16) = 0x00643C90.
		/// </summary>
		[DllImport("winmm.dll", EntryPoint = "midiOutShortMsg")]
		public static extern Int32 midiOutShortMsg(IntPtr hmo, UInt32 dwMsg);
		[DllImport("winmm.dll", EntryPoint = "midiOutPrepareHeader")]
		public static extern Int32 midiOutPrepareHeader(IntPtr hmo, ref MidiHeader lpMidiOutHdr, Int32 cbMidiOutHdr);
		[DllImport("winmm.dll", EntryPoint = "midiOutPrepareHeader")]
		public static extern Int32 midiOutPrepareHeader(IntPtr hmo, IntPtr lpMidiOutHdr, Int32 cbMidiOutHdr);
		/// <summary>
		/// Sends a prepared MidiHeader buffer. As with wave output, the header has to stay valid
		/// until the driver reports it done with MM_MOM_DONE.
		/// </summary>
		[DllImport("winmm.dll", EntryPoint = "midiOutLongMsg")]
		public static extern Int32 midiOutLongMsg(IntPtr hmo, ref MidiHeader lpMidiOutHdr, Int32 cbMidiOutHdr);
		[DllImport("winmm.dll", EntryPoint = "midiOutLongMsg")]
		public static extern Int32 midiOutLongMsg(IntPtr hmo, IntPtr lpMidiOutHdr, Int32 cbMidiOutHdr);
		[DllImport("winmm.dll", EntryPoint = "midiOutUnprepareHeader")]
		public static extern Int32 midiOutUnprepareHeader(IntPtr hmo, ref MidiHeader lpMidiOutHdr, Int32 cbMidiOutHdr);
		[DllImport("winmm.dll", EntryPoint = "midiOutUnprepareHeader")]
		public static extern Int32 midiOutUnprepareHeader(IntPtr hmo, IntPtr lpMidiOutHdr, Int32 cbMidiOutHdr);
		[DllImport("winmm.dll", EntryPoint = "midiOutReset")]
		public static extern Int32 midiOutReset(IntPtr hmo);
		[DllImport("winmm.dll", EntryPoint = "midiOutClose")]
		public static extern Int32 midiOutClose(IntPtr hmo);
		[DllImport("winmm.dll", EntryPoint = "midiInGetNumDevs")]
		public static extern UInt32 midiInGetNumDevs();
		[DllImport("winmm.dll", EntryPoint = "midiInGetDevCaps")]
		public static extern Int32 midiInGetDevCaps(UInt32 uDeviceID, out MidiInCaps lpMidiInCaps, Int32 cbMidiInCaps);
		[DllImport("winmm.dll", EntryPoint = "midiInOpen")]
		public static extern Int32 midiInOpen(out IntPtr lphmi, UInt32 uDeviceID, IntPtr dwCallback, IntPtr dwCallbackInstance, UInt32 dwFlags);
		[DllImport("winmm.dll", EntryPoint = "midiInPrepareHeader")]
		public static extern Int32 midiInPrepareHeader(IntPtr hmi, ref MidiHeader lpMidiInHdr, Int32 cbMidiInHdr);
		[DllImport("winmm.dll", EntryPoint = "midiInPrepareHeader")]
		public static extern Int32 midiInPrepareHeader(IntPtr hmi, IntPtr lpMidiInHdr, Int32 cbMidiInHdr);
		/// <summary>
		/// Input buffers queued here return through MM_MIM_LONGDATA once they have been filled with
		/// system-exclusive data.
		/// </summary>
		[DllImport("winmm.dll", EntryPoint = "midiInAddBuffer")]
		public static extern Int32 midiInAddBuffer(IntPtr hmi, ref MidiHeader lpMidiInHdr, Int32 cbMidiInHdr);
		[DllImport("winmm.dll", EntryPoint = "midiInAddBuffer")]
		public static extern Int32 midiInAddBuffer(IntPtr hmi, IntPtr lpMidiInHdr, Int32 cbMidiInHdr);
		[DllImport("winmm.dll", EntryPoint = "midiInUnprepareHeader")]
		public static extern Int32 midiInUnprepareHeader(IntPtr hmi, ref MidiHeader lpMidiInHdr, Int32 cbMidiInHdr);
		[DllImport("winmm.dll", EntryPoint = "midiInUnprepareHeader")]
		public static extern Int32 midiInUnprepareHeader(IntPtr hmi, IntPtr lpMidiInHdr, Int32 cbMidiInHdr);
		[DllImport("winmm.dll", EntryPoint = "midiInStart")]
		public static extern Int32 midiInStart(IntPtr hmi);
		[DllImport("winmm.dll", EntryPoint = "midiInReset")]
		public static extern Int32 midiInReset(IntPtr hmi);
		[DllImport("winmm.dll", EntryPoint = "midiInClose")]
		public static extern Int32 midiInClose(IntPtr hmi);
		#endregion

		#region MIDI structures
		/// <summary>
		/// wTechnology describes the kind of output device, wVoices and wNotes give its polyphony
		/// limits, and wChannelMask has one bit for each of the 16 MIDI channels it responds to.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		public struct MidiOutCaps
		{
			public UInt16 wMid;
			public UInt16 wPid;
			public UInt32 vDriverVersion;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public String szPname;
			public UInt16 wTechnology;
			public UInt16 wVoices;
			public UInt16 wNotes;
			public UInt16 wChannelMask;
			public UInt32 dwSupport;
		}
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		public struct MidiInCaps
		{
			public UInt16 wMid;
			public UInt16 wPid;
			public UInt32 vDriverVersion;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public String szPname;
			public UInt32 dwSupport;
		}
		/// <summary>
		/// These are the size values for the MIDI header and capability calls. They are computed at
		/// type initialization like the wave sizes.
		/// </summary>
		public static readonly Int32 SizeOfMidiHeader =
			Marshal.SizeOf(typeof(MidiHeader));
		public static readonly Int32 SizeOfMidiOutCaps =
			Marshal.SizeOf(typeof(MidiOutCaps));
		public static readonly Int32 SizeOfMidiInCaps =
			Marshal.SizeOf(typeof(MidiInCaps));
		#endregion

		#region ACM constants
		/// <summary>
		/// When this flag is passed to acmFormatSuggest, the suggested destination must keep the
		/// wFormatTag the caller preset in it, for example WAVE_FORMAT_PCM when decoding.
		/// </summary>
		public const Int32 ACM_FORMATSUGGESTF_WFORMATTAG = 0x00010000;
		#endregion

		#region ACM structures
		/// <summary>
		/// This struct mirrors ACMSTREAMHEADER. cbStruct must be set to SizeOfAcmStreamHeader.
		/// pbSrc and pbDst with their lengths describe one conversion, and after acmStreamConvert
		/// the *LengthUsed fields report how many bytes were consumed and produced.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		public struct AcmStreamHeader
		{
			public UInt32 cbStruct;
			public UInt32 fdwStatus;
			public IntPtr dwUser;
			public IntPtr pbSrc;
			public UInt32 cbSrcLength;
			public UInt32 cbSrcLengthUsed;
			public IntPtr dwSrcUser;
			public IntPtr pbDst;
			public UInt32 cbDstLength;
			public UInt32 cbDstLengthUsed;
			public IntPtr dwDstUser;
			/// <summary>
			/// The reserved driver area is a fixed array of 10 UInt32 values. The managed array
			/// needs that exact length for marshalling.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
			public UInt32[] dwReservedDriver;
		}
		public static readonly Int32 SizeOfMPEGLayer3WaveFormat =
			Marshal.SizeOf(typeof(MPEGLayer3WaveFormat));
		public static readonly Int32 SizeOfAcmStreamHeader =
			Marshal.SizeOf(typeof(AcmStreamHeader));
		#endregion

		#region ACM functions
		/// <summary>
		/// Fills pwfxDst with a format the ACM can convert pwfxSrc into. cbwfxDst is the size of
		/// the destination buffer, which is SizeOfWaveFormatEx when the target is PCM.
		/// </summary>
		[DllImport("msacm32.dll", EntryPoint="acmFormatSuggest")]
		public static extern Int32 acmFormatSuggest(IntPtr had, IntPtr pwfxSrc, IntPtr pwfxDst, UInt32 cbwfxDst, UInt32 fdwSuggest);
		[DllImport("msacm32.dll", EntryPoint = "acmFormatSuggest")]
		public static extern Int32 acmFormatSuggest(IntPtr had, ref MPEGLayer3WaveFormat pwfxSrc, ref WaveFormatEx pwfxDst, UInt32 cbwfxDst, UInt32 fdwSuggest);
		/// <summary>
		/// The ACM calls are typically used in this order: open a stream between the two formats,
		/// size the output with acmStreamSize, prepare a header, convert one or more times,
		/// unprepare, and close.
		/// </summary>
		[DllImport("msacm32.dll", EntryPoint = "acmStreamOpen")]
		public static extern Int32 acmStreamOpen(out IntPtr phas, IntPtr had, IntPtr pwfxSrc, IntPtr pwfxDst, IntPtr pwfltr, IntPtr dwCallback, IntPtr dwInstance, UInt32 fdwOpen);
		[DllImport("msacm32.dll", EntryPoint = "acmStreamOpen")]
		public static extern Int32 acmStreamOpen(out IntPtr phas, IntPtr had, ref MPEGLayer3WaveFormat pwfxSrc, ref WaveFormatEx pwfxDst, IntPtr pwfltr, IntPtr dwCallback, IntPtr dwInstance, UInt32 fdwOpen);
		[DllImport("msacm32.dll", EntryPoint = "acmStreamPrepareHeader")]
		public static extern Int32 acmStreamPrepareHeader(IntPtr has, ref AcmStreamHeader pash, UInt32 fdwPrepare);
		[DllImport("msacm32.dll", EntryPoint = "acmStreamPrepareHeader")]
		public static extern Int32 acmStreamPrepareHeader(IntPtr has, IntPtr pash, UInt32 fdwPrepare);
		[DllImport("msacm32.dll", EntryPoint = "acmStreamConvert")]
		public static extern Int32 acmStreamConvert(IntPtr has, ref AcmStreamHeader pash, UInt32 fdwPrepare);
		[DllImport("msacm32.dll", EntryPoint = "acmStreamConvert")]
		public static extern Int32 acmStreamConvert(IntPtr has, IntPtr pash, UInt32 fdwPrepare);
		[DllImport("msacm32.dll", EntryPoint = "acmStreamUnprepareHeader")]
		public static extern Int32 acmStreamUnprepareHeader(IntPtr has, ref AcmStreamHeader pash, UInt32 fdwPrepare);
		[DllImport("msacm32.dll", EntryPoint = "acmStreamUnprepareHeader")]
		public static extern Int32 acmStreamUnprepareHeader(IntPtr has, IntPtr pash, UInt32 fdwPrepare);
		[DllImport("msacm32.dll", EntryPoint = "acmStreamClose")]
		public static extern Int32 acmStreamClose(IntPtr has);
		/// <summary>
		/// Given cbInput source bytes, this reports in pdwOutputBytes how large a destination
		/// buffer to allocate. The fdwSize flag chooses the direction of the query.
		/// </summary>
		[DllImport("msacm32.dll", EntryPoint = "acmStreamSize")]
		public static extern Int32 acmStreamSize(IntPtr has, UInt32 cbInput, out UInt32 pdwOutputBytes, UInt32 fdwSize);
		#endregion

		#region Mixer constants
		/// <summary>
		/// This message is posted to a window opened with CALLBACK_WINDOW when a mixer control's
		/// value changes.
		/// </summary>
		public const Int32 MM_MIXM_CONTROL_CHANGE = 0x3d1;

		/// <summary>
		/// These fdwControl bits say whether one value applies to all channels, whether the control
		/// has cMultipleItems entries, and whether it is currently disabled.
		/// </summary>
		public const UInt32 MIXERCONTROL_CONTROLF_UNIFORM = 0x00000001;
		public const UInt32 MIXERCONTROL_CONTROLF_MULTIPLE = 0x00000002;
		public const UInt32 MIXERCONTROL_CONTROLF_DISABLED = 0x80000000;

		/// <summary>
		/// A control type packs three fields into one UInt32: the class in the top nibble, the
		/// subclass in the next nibble, and the units in the next byte. The low 16 bits hold an
		/// ordinal. ANDing a dwControlType with each Mask pulls one field out.
		/// </summary>
		public static class ControlCtClass
		{
			public const UInt32 Mask = 0xF0000000;
			public const UInt32 Custom = 0x00000000;
			public const UInt32 Meter = 0x10000000;
			public const UInt32 Switch = 0x20000000;
			public const UInt32 Number = 0x30000000;
			public const UInt32 Slider = 0x40000000;
			public const UInt32 Fader = 0x50000000;
			public const UInt32 Time = 0x60000000;
			public const UInt32 List = 0x70000000;
		}

		/// <summary>
		/// Several subclass values share the same bits, for example 0x01000000 is SwitchButton,
		/// TimeMillisecs and ListMultiple. A subclass therefore only has meaning together with the
		/// class.
		/// </summary>
		public static class ControlCtSubClass
		{
			public const UInt32 Mask = 0x0F000000;
			public const UInt32 SwitchBoolean = 0x00000000;
			public const UInt32 SwitchButton = 0x01000000;
			public const UInt32 MeterPolled = 0x00000000;
			public const UInt32 TimeMicrosecs = 0x00000000;
			public const UInt32 TimeMillisecs = 0x01000000;
			public const UInt32 ListSingle = 0x00000000;
			public const UInt32 ListMultiple = 0x01000000;
		}

		/// <summary>
		/// The units field tells which half of the MixerControl bounds union to read: Signed uses
		/// the lMinimum/lMaximum pair, and Unsigned uses the dwMinimum/dwMaximum pair.
		/// </summary>
		public static class ControlCtUnits
		{
			public const UInt32 Mask = 0x00FF0000;
			public const UInt32 Custom = 0x00000000;
			public const UInt32 Boolean = 0x00010000;
			public const UInt32 Signed = 0x00020000;
			public const UInt32 Unsigned = 0x00030000;
			public const UInt32 Decibels = 0x00040000;
			public const UInt32 Percent = 0x00050000;
		}

		/// <summary>
		/// Each type is the OR of class, subclass and units, plus an ordinal. For example, Volume =
		/// Fader + 1 = 0x50000000 | 0x00030000 + 1 = 0x50030001, and Mute = 0x20010000 + 2 =
		/// 0x20010002.
		/// </summary>
		public static class ControlComponentType
		{
			public const UInt32 Custom = 0;
			public const UInt32 BooleanMeter = ControlCtClass.Meter | ControlCtSubClass.MeterPolled | ControlCtUnits.Boolean;
			public const UInt32 SignedMeter = ControlCtClass.Meter | ControlCtSubClass.MeterPolled | ControlCtUnits.Signed;
			/// <summary>
			/// Adding an ordinal only changes the low bits, so PeakMeter still decodes as a Meter
			/// class control with Signed units.
			/// </summary>
			public const UInt32 PeakMeter = SignedMeter + 1;
			public const UInt32 UnsignedMeter = ControlCtClass.Meter | ControlCtSubClass.MeterPolled | ControlCtUnits.Unsigned;
			public const UInt32 Boolean = ControlCtClass.Switch | ControlCtSubClass.SwitchBoolean | ControlCtUnits.Boolean;
			public const UInt32 OnOff = Boolean + 1;
			public const UInt32 Mute = Boolean + 2;
			public const UInt32 Mono = Boolean + 3;
			public const UInt32 Loudness = Boolean + 4;
			public const UInt32 StereoENH = Boolean + 5;
			public const UInt32 Button = ControlCtClass.Switch | ControlCtSubClass.SwitchButton | ControlCtUnits.Boolean;
			public const UInt32 Decibels = ControlCtClass.Number | ControlCtUnits.Decibels;
			public const UInt32 Signed = ControlCtClass.Number | ControlCtUnits.Signed;
			public const UInt32 Unsigned = ControlCtClass.Number | ControlCtUnits.Unsigned;
			public const UInt32 Percent = ControlCtClass.Number | ControlCtUnits.Percent;
			public const UInt32 Slider = ControlCtClass.Slider | ControlCtUnits.Signed;
			public const UInt32 Pan = Slider + 1;
			public const UInt32 QSoundPan = Slider + 2;
			public const UInt32 Fader = ControlCtClass.Fader | ControlCtUnits.Unsigned;
			/// <summary>
			/// Volume, Bass, Treble and Equalizer all inherit Unsigned units from Fader, so their
			/// ranges are read from dwMinimum/dwMaximum.
			/// </summary>
			public const UInt32 Volume = Fader + 1;
			public const UInt32 Bass = Fader + 2;
			public const UInt32 Treble = Fader + 3;
			public const UInt32 Equalizer = Fader + 4;
			public const UInt32 SingleSelect = ControlCtClass.List | ControlCtSubClass.ListSingle | ControlCtUnits.Boolean;
			public const UInt32 Mux = SingleSelect + 1;
			public const UInt32 MultipleSelect = ControlCtClass.List | ControlCtSubClass.ListMultiple | ControlCtUnits.Boolean;
			public const UInt32 Mixer = MultipleSelect + 1;
			public const UInt32 MicroTime = ControlCtClass.Time | ControlCtSubClass.TimeMicrosecs | ControlCtUnits.Unsigned;
			public const UInt32 MilliTime = ControlCtClass.Time | ControlCtSubClass.TimeMillisecs | ControlCtUnits.Unsigned;
		}

		/// <summary>
		/// Destination types run from 0 to 8 and source types from 0x1000 to 0x100A. A
		/// dwComponentType can therefore be told apart as source or destination by comparing it
		/// with SrcFirst.
		/// </summary>
		public static class LineComponentType
		{
			// Destination
			public const UInt32 DstFirst = 0x0;
			public const UInt32 DstUndefined = DstFirst + 0;
			public const UInt32 DstDigital = DstFirst + 1;
			public const UInt32 DstLine = DstFirst + 2;
			public const UInt32 DstMonitor = DstFirst + 3;
			public const UInt32 DstSpeakers = DstFirst + 4;
			public const UInt32 DstHeadphones = DstFirst + 5;
			public const UInt32 DstTelephone = DstFirst + 6;
			public const UInt32 DstWaveIn = DstFirst + 7;
			public const UInt32 DstVoiceIn = DstFirst + 8;
			/// <summary>
			/// DstLast equals DstVoiceIn, and SrcLast equals SrcAnalog, so each range check is
			/// inclusive of its last value.
			/// </summary>
			public const UInt32 DstLast = DstFirst + 8;

			// Source
			public const UInt32 SrcFirst = 0x1000;
			public const UInt32 SrcUndefined = SrcFirst + 0;
			public const UInt32 SrcDigital = SrcFirst + 1;
			public const UInt32 SrcLine = SrcFirst + 2;
			public const UInt32 SrcMicrophone = SrcFirst + 3;
			public const UInt32 SrcSynthesizer = SrcFirst + 4;
			public const UInt32 SrcCompactDisc = SrcFirst + 5;
			public const UInt32 SrcTelephone = SrcFirst + 6;
			public const UInt32 SrcPCSpeaker = SrcFirst + 7;
			public const UInt32 SrcWaveOut = SrcFirst + 8;
			public const UInt32 SrcAuxiliary = SrcFirst + 9;
			public const UInt32 SrcAnalog = SrcFirst + 10;
			public const UInt32 SrcLast = SrcFirst + 10;
		}

		// mixerGetLineInfo flags
		public const UInt32 MIXER_OBJECTF_HMIXER = 0x80000000;
		/// <summary>
		/// MIXER_OBJECTF_HMIXER is ORed into these flags when hmxobj is a handle returned by
		/// mixerOpen. The low flag picks which input field of MixerLine is used: dwDestination,
		/// dwSource together with dwDestination, dwLineID, dwComponentType, or Target.dwType.
		/// </summary>
		public const UInt32 MIXER_GETLINEINFOF_DESTINATION = 0x00000000;
		public const UInt32 MIXER_GETLINEINFOF_SOURCE = 0x00000001;
		public const UInt32 MIXER_GETLINEINFOF_LINEID = 0x00000002;
		public const UInt32 MIXER_GETLINEINFOF_COMPONENTTYPE = 0x00000003;
		public const UInt32 MIXER_GETLINEINFOF_TARGETTYPE = 0x00000004;

		// mixerGetLineControls flags
		public const UInt32 MIXER_GETLINECONTROLSF_ALL = 0x00000000;

		// mixerGetControlDetails flags
		public const UInt32 MIXER_GETCONTROLDETAILSF_LISTTEXT = 0x00000001;

		#endregion

		#region Mixer structures
		/// <summary>
		/// cDestinations gives the range of valid dwDestination indices, from 0 to cDestinations
		/// minus 1, when lines are enumerated with MIXER_GETLINEINFOF_DESTINATION.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		public struct MixerCaps
		{
			public UInt16 wMid;
			public UInt16 wPid;
			public UInt32 vDriverVersion;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public String szPname;
			public UInt32 dwSupport;
			public UInt32 cDestinations;
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		public struct MixerControl
		{
			/// <summary>
			/// This is a union over one 24-byte block: the same 8 bytes are read as signed or
			/// unsigned minimum and maximum values, depending on the control's units.
			/// </summary>
			[StructLayout(LayoutKind.Explicit)]
			public struct BoundsStruct
			{
				[FieldOffset(0)]
				public Int32 lMinimum;
				[FieldOffset(4)]
				public Int32 lMaximum;
				
				[FieldOffset(0)]
				public UInt32 dwMinimum;
				[FieldOffset(4)]
				public UInt32 dwMaximum;

				/// <summary>
				/// The reserved array fills the union out to 24 bytes (8 + 4 × 4), and it must have
				/// exactly 4 entries when marshalled.
				/// </summary>
				[FieldOffset(8)]
				[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
				private UInt32[] dwReserved;
			}

			/// <summary>
			/// This is also a union: cSteps gives the number of steps for sliders and faders, while
			/// cbCustomData gives a size for custom controls. The 5-entry reserved array extends it
			/// to 24 bytes.
			/// </summary>
			[StructLayout(LayoutKind.Explicit)]
			public struct MetricsStruct
			{
				[FieldOffset(0)]
				public UInt32 cSteps;

				[FieldOffset(0)]
				public UInt32 cbCustomData;

				[FieldOffset(4)]
				[MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
				private UInt32[] dwReserved;
			}

			/// <summary>
			/// cbStruct is checked by the mixer as SizeOfMixerControl. It is also passed as
			/// cbmxctrl when the controls of a line are fetched as an array of this struct.
			/// </summary>
			public UInt32 cbStruct;
			public UInt32 dwControlID;
			public UInt32 dwControlType;
			public UInt32 fdwControl;
			public UInt32 cMultipleItems;
	       
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
			public String szShortName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
			public String szName;

			public BoundsStruct Bounds;
			public MetricsStruct Metrics;
		}

		/// <summary>
		/// This struct mirrors MIXERCONTROLDETAILS. paDetails points to a caller-allocated block of
		/// cbDetails-sized items. There is one item per channel, or per channel and list item for
		/// controls with multiple items.
		/// </summary>
		[StructLayout(LayoutKind.Explicit)]
		public struct MixerControlDetails
		{
			[FieldOffset(0)]
			public UInt32 cbStruct;
			[FieldOffset(4)]
			public UInt32 dwControlID;
			[FieldOffset(8)]
			public UInt32 cChannels;
			/// <summary>
			/// hwndOwner and cMultipleItems share offset 12. For list controls, cMultipleItems is
			/// set from MixerControl.cMultipleItems.
			/// </summary>
			[FieldOffset(12)]
			public IntPtr hwndOwner;
			[FieldOffset(12)]
			public UInt32 cMultipleItems;
			[FieldOffset(16)]
			public UInt32 cbDetails;
			/// <summary>
			/// For MIXER_GETCONTROLDETAILSF_LISTTEXT, the block at paDetails holds
			/// MixerControlDetails_ListText entries, and cbDetails is
			/// SizeOfMixerControlDetails_ListText.
			/// </summary>
			[FieldOffset(20)]
			public IntPtr paDetails;
		}

		/// <summary>
		/// This is one entry of a list control's text. For a Mux, szName is the item's display
		/// name, and dwParam1 and dwParam2 carry item-specific values.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		public struct MixerControlDetails_ListText
		{
			public UInt32 dwParam1;
			public UInt32 dwParam2;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
			public String szName;
		}

		/// <summary>
		/// The fixed Size of 24 and the explicit offsets pin this struct to the native layout.
		/// dwControlID and dwControlType overlap, and only the one matching the request flag is
		/// read.
		/// </summary>
		[StructLayout(LayoutKind.Explicit, Size = 24)]
		public struct MixerLineControls
		{
			[FieldOffset(0)]
			public UInt32 cbStruct;
			[FieldOffset(4)]
			public UInt32 dwLineID;
			[FieldOffset(8)]
			public UInt32 dwControlID;
			[FieldOffset(8)]
			public UInt32 dwControlType;
			[FieldOffset(12)]
			public UInt32 cControls;
			/// <summary>
			/// cbmxctrl is the size of one MixerControl. pamxctrl points to a buffer of cControls
			/// such entries, which for MIXER_GETLINECONTROLSF_ALL has to hold the line's full
			/// cControls.
			/// </summary>
			[FieldOffset(16)]
			public UInt32 cbmxctrl;
			[FieldOffset(20)]
			public IntPtr pamxctrl;
		}

		/// <summary>
		/// This struct mirrors MIXERLINE. cbStruct must be set to SizeOfMixerLine, and the input
		/// field chosen by the flag must be filled in before mixerGetLineInfo. The call fills in
		/// the rest.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		public struct MixerLine
		{
			[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
			public struct TargetStruct
			{
				public UInt32 dwType;
				public UInt32 dwDeviceID;
				public UInt16 wMid;
				public UInt16 wPid;
				public UInt32 vDriverVersion;
				[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
				public String szPname;
			}

			/// <summary>
			/// cConnections is the number of source lines for a destination, and cControls sizes
			/// the buffer that mixerGetLineControls has to fill.
			/// </summary>
			public UInt32 cbStruct;
			public UInt32 dwDestination;
			public UInt32 dwSource;
			public UInt32 dwLineID;
			public UInt32 fdwLine;
			public UInt32 dwUser;
			public UInt32 dwComponentType;
			public UInt32 cChannels;
			public UInt32 cConnections;
			public UInt32 cControls;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
			public String szShortName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
			public String szName;
			public TargetStruct Target;
		}
		#endregion

		#region Mixer functions

		/// <summary>
		/// These sizes back the cbStruct, cbmxctrl and cbDetails values the mixer structs need.
		/// They are computed once like the others.
		/// </summary>
		public static readonly Int32 SizeOfMixerCaps =
			Marshal.SizeOf(typeof(MixerCaps));
		public static readonly Int32 SizeOfMixerLine =
			Marshal.SizeOf(typeof(MixerLine));
		public static readonly Int32 SizeOfMixerLineControls =
			Marshal.SizeOf(typeof(MixerLineControls));
		public static readonly Int32 SizeOfMixerControl =
			Marshal.SizeOf(typeof(MixerControl));
		public static readonly Int32 SizeOfMixerControlDetails =
			Marshal.SizeOf(typeof(MixerControlDetails));
		public static readonly Int32 SizeOfMixerControlDetails_ListText =
			Marshal.SizeOf(typeof(MixerControlDetails_ListText));

		[DllImport("winmm.dll", EntryPoint = "mixerGetNumDevs")]
		public static extern UInt32 mixerGetNumDevs();
		[DllImport("winmm.dll", EntryPoint = "mixerGetDevCaps")]
		public static extern Int32 mixerGetDevCaps(UInt32 uDeviceID, out MixerCaps pmxcaps, Int32 cbmxcaps);
		/// <summary>
		/// With CALLBACK_WINDOW in dwFlags, value changes arrive at the window as
		/// MM_MIXM_CONTROL_CHANGE. The handle must be released with mixerClose.
		/// </summary>
		[DllImport("winmm.dll", EntryPoint = "mixerOpen")]
		public static extern Int32 mixerOpen(out IntPtr phmx, UInt32 uMxId, IntPtr dwCallback, IntPtr dwCallbackInstance, UInt32 dwFlags);
		[DllImport("winmm.dll", EntryPoint = "mixerClose")]
		public static extern Int32 mixerClose(IntPtr hmx);
		/// <summary>
		/// pmxl has to carry cbStruct and the field selected by fdwInfo on entry, and it comes back
		/// fully filled on MMSYSERR_NOERROR.
		/// </summary>
		[DllImport("winmm.dll", EntryPoint = "mixerGetLineInfo")]
		public static extern Int32 mixerGetLineInfo(IntPtr hmxobj, ref MixerLine pmxl, UInt32 fdwInfo);
		[DllImport("winmm.dll", EntryPoint = "mixerGetLineControls")]
		public static extern Int32 mixerGetLineControls(IntPtr hmxobj, ref MixerLineControls pmxlc, UInt32 fdwControls);
		/// <summary>
		/// The get and set calls share MixerControlDetails. For a set, the block at paDetails holds
		/// the new values in the same layout that the get call returns.
		/// </summary>
		[DllImport("winmm.dll", EntryPoint = "mixerGetControlDetails")]
		public static extern Int32 mixerGetControlDetails(IntPtr hmxobj, ref MixerControlDetails pmxcd, UInt32 fdwDetails);
		[DllImport("winmm.dll", EntryPoint = "mixerSetControlDetails")]
		public static extern Int32 mixerSetControlDetails(IntPtr hmxobj, ref MixerControlDetails pmxcd, UInt32 fdwDetails);
		#endregion
	}
}
