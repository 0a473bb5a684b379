/*
 * Allocates a byte array for MIDI output and pins it. It writes a native MIDI header into
 * unmanaged memory pointing at that data, with dwUser holding a GCHandle to this object. Dispose
 * frees that handle, unpins the data and frees the header.
 */
using System;
using System.Runtime.InteropServices;

using Win32 = Rentanix.WinMM.Native.Win32;

namespace Rentanix.WinMM.MidiIO
{
	class MidiBuffer : IDisposable
	{
		public IntPtr pHeader;
		public GCHandle DataBufferHandle;
		public byte[] Data;

		public MidiBuffer(uint dwSize)
		{
			Data = new byte[dwSize];
			pHeader = Marshal.AllocHGlobal(Win32.SizeOfMidiHeader);
			DataBufferHandle = GCHandle.Alloc(Data, GCHandleType.Pinned);
			Marshal.StructureToPtr(new Win32.MidiHeader()
			{
				dwUser = (IntPtr)GCHandle.Alloc(this),
				lpData = DataBufferHandle.AddrOfPinnedObject(),
				dwBufferLength = dwSize
			},
			  pHeader, true);
		}

		#region IDisposable メンバ

		public void Dispose()
		{
			// A zeroed pHeader marks a finished Dispose, so repeated calls return early.
			if (pHeader == IntPtr.Zero) return;
			GCHandle.FromIntPtr(((Win32.MidiHeader)Marshal.PtrToStructure(pHeader, typeof(Win32.MidiHeader))).dwUser).Free();
			DataBufferHandle.Free();
			Marshal.FreeHGlobal(pHeader);
			pHeader = IntPtr.Zero;
			GC.SuppressFinalize(this);
		}
		#endregion
	}
}
