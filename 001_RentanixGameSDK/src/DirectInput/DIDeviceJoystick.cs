/*
 * Reads one DirectInput joystick into a DIInputStatus slot chosen by its joystick id, and adds
 * newly pushed buttons to the status's InkeyBuffer as key codes. When asked, the constructor
 * starts a thread that polls every 5 ms. Update, called by the owner, drains the buffered data.
 * Both hold lock(this), so polling and draining never overlap. Release stops the thread before
 * disposing the device.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using Microsoft.DirectX;
using Microsoft.DirectX.DirectInput;
namespace Rentanix.GameSDK.DirectInput
{
	internal class DIDeviceJoystick : DIDeviceBase
	{
		private DIInputStatus status;
		public	int				joyid;
		private volatile bool	disposing;
		private Thread			PollThread;
		/// <summary>
		/// If joyid falls outside status.Joysticks, status stays null, no thread starts and Update
		/// does nothing.
		/// </summary>
		public DIDeviceJoystick(Form parent, DIInputStatus status,Guid deviceGuid,bool multiThread)
		{
			device = new Device(deviceGuid);
			device.SetCooperativeLevel(parent, CooperativeLevelFlags.NonExclusive |
				CooperativeLevelFlags.Background);
 
			device.Properties.BufferSize = 1024;
			device.SetDataFormat(DeviceDataFormat.Joystick);
 
			foreach (DeviceObjectInstance ObjInst in device.Objects)
			{
				// Only objects whose id carries the axis flag get this range; with -127..127 the
				// ±64 direction thresholds in Update sit at about half deflection.
				if((ObjInst.ObjectId & (int)DeviceObjectTypeFlags.Axis) != 0)
				{
					device.Properties.SetRange(
						ParameterHow.ById,
						ObjInst.ObjectId,
						new InputRange(-127, 127));
				}
			}
			device.Properties.AxisModeAbsolute = true;
			// A device with JoystickId 0 gets slot 1, so slot 0 is never filled here.
			joyid = ((byte)device.Properties.JoystickId) + 1;
			if(joyid < status.Joysticks.Length)
			{
				this.status = status;
				if(multiThread)
				{
					PollThread			= new Thread(new ThreadStart(PollThreadFunc));
					PollThread.Name		= "DirectInput Joystick Polling Thread[" + device.Properties.ProductName +"]";
					PollThread.Start();
				}
			}
		}
		public override void Update()
		{
			if(status == null)
				return;
			lock(this)
			{
				JoystickStatus joystatus = status.Joysticks[joyid];
				// Copying cur into prev first keeps the previous update's state; the copy happens
				// even when the buffer comes back null.
				for(int i = 0;i < joystatus.Buttons.Length;i++)
				{
					joystatus.Buttons[i].prev = joystatus.Buttons[i].cur;
				}
				BufferedDataCollection buffer = GetBufferedData();
				if(buffer == null)
					return;
				foreach(BufferedData data in buffer)
				{
					switch((JoystickOffset)(data.Offset))
					{
						case JoystickOffset.X:
							joystatus.Axes[0] = data.Data;
							// Buttons 0 to 3 mirror the stick: Y below -64 sets 0, above 64 sets
							// 1, X below -64 sets 2, above 64 sets 3; X = -100 sets Buttons[2] and
							// clears Buttons[3].
							joystatus.Buttons[2].cur = (data.Data < -64);
							joystatus.Buttons[3].cur = (data.Data >  64);
							break;
 
						case JoystickOffset.Y:
							joystatus.Axes[1] = data.Data;
							joystatus.Buttons[0].cur = (data.Data < -64);
							joystatus.Buttons[1].cur = (data.Data >  64);
							break;
 
						case JoystickOffset.Z:
							joystatus.Axes[2] = data.Data;
							break;
 
						case JoystickOffset.Rx:
							joystatus.Axes[3] = data.Data;
							break;
 
						case JoystickOffset.Ry:
							joystatus.Axes[4] = data.Data;
							break;
 
						case JoystickOffset.Rz:
							joystatus.Axes[5] = data.Data;
							break;
 
						case JoystickOffset.Slider0:
							joystatus.Axes[6] = data.Data;
							break;
 
						case JoystickOffset.Slider1:
							joystatus.Axes[7] = data.Data;
							break;
 
						case JoystickOffset.POV0:
							joystatus.Axes[8] = data.Data;
							break;
 
						case JoystickOffset.POV1:
							joystatus.Axes[9] = data.Data;
							break;
 
						case JoystickOffset.POV2:
							joystatus.Axes[10] = data.Data;
							break;
 
						case JoystickOffset.POV3:
							joystatus.Axes[11] = data.Data;
							break;
 
						default:
							if((data.Offset >= (int)JoystickOffset.Buttons0) && (data.Offset < (int)JoystickOffset.Buttons0 + 60))
							{
								// Device button n lands at Buttons[n + 4], after the four
								// direction buttons.
								joystatus.Buttons[data.Offset - (int)JoystickOffset.Buttons0 + 4].cur = (data.Data != 0);
							}
							break;
					}
				}
				for(int i = 0;i < joystatus.Buttons.Length;i++)
				{
					if(joystatus.Buttons[i].Pushed)
					{
						// Slot in the high byte, button index in the low byte: slot 1, index 5
						// gives 261.
						status.InkeyBuffer.Add((joyid << 8) | i);
					}
				}
			}
		}
		private void PollThreadFunc()
		{
			while(!disposing)
			{
				lock(this)
				{
					try
					{
						device.Poll();
					}
					catch(DirectXException)
					{
						// After a failed poll the device is reacquired and polled once more; a
						// second failure is dropped until the next pass.
						try
						{
							device.Acquire();
							device.Poll();
						}
						catch(DirectXException)
						{
						}
					}
				}
				Thread.Sleep(5);
			}
		}
		protected override void Release()
		{
			if(PollThread != null && PollThread.IsAlive)
			{
				// Joining before disposing keeps the thread off a disposed device; disposing is
				// volatile so the loop sees it.
				disposing = true;
				PollThread.Join();
				PollThread = null;
			}
			if(device != null)
			{
				device.Dispose();
				device = null;
			}
		}
	}
}
