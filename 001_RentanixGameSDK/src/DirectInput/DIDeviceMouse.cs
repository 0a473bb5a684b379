/*
 * Reads the mouse through DirectInput, non-exclusively and also while the form is in the
 * background, and writes one frame's state into the shared MouseStatus on each Update. Update runs
 * on the form's thread. It clears the axes, saves each button's current state as its previous
 * state, and stores the cursor position in form-client coordinates. It then adds up the buffered
 * movement, wheel and button events since the last read.
 */
using System.Windows.Forms;
using Microsoft.DirectX.DirectInput;

namespace Rentanix.GameSDK.DirectInput
{
    class DIDeviceMouse : DIDeviceBase
    {
        DIInputStatus status;
        Form parent;
        delegate void voidFunc();

        /// <summary>
        /// DIDeviceMouseのコンストラクタ
        /// </summary>
        /// <param name="parent">マウスを監視したい <see cref="Form"/> クラスオブジェクトを指定してください。</param>
        /// <param name="status">マウスの状態を更新するマウスの状態クラスを指定してください。</param>
        public DIDeviceMouse(Form parent, DIInputStatus status)
        {
            this.device = new Device(SystemGuid.Mouse);
            this.device.SetCooperativeLevel(parent, CooperativeLevelFlags.NonExclusive
                | CooperativeLevelFlags.Background);
            // The buffer holds up to 8192 events between reads.
            this.device.Properties.BufferSize = 8192;
            this.device.SetDataFormat(DeviceDataFormat.Mouse);
            this.parent = parent;
            this.status = status;
        }

        /// <summary>
        /// マウスの状態を初期化し、バッファを掃いて必要な情報を取得する
        /// </summary>
        public override void Update()
        {
            // PointToClient must run on the form's thread, so a call from another thread is
            // re-dispatched there synchronously and the original call then returns.
            if (parent.InvokeRequired)
            {
                parent.Invoke(new voidFunc(Update));
                return;
            }
            MouseStatus m = status.Mouse;
            int i;
            // Axes layout: 0 and 1 hold the absolute client position; 2, 3 and 4 hold this frame's
            // relative X, Y and wheel totals, so they restart at 0.
            for (i = 0; i < m.Axes.Length; i++)
            {
                m.Axes[i] = 0;
            }
            for (i = 0; i < m.Buttons.Length; i++)
            {
                // Copying cur into prev lets callers detect presses and releases by comparing the
                // two.
                m.Buttons[i].prev = m.Buttons[i].cur;
            }

            System.Drawing.Point mousePos = parent.PointToClient(Control.MousePosition);
            m.Axes[0] = mousePos.X;
            m.Axes[1] = mousePos.Y;

            BufferedDataCollection bdc = this.GetBufferedData();
            if (bdc == null)
            {
                // With no buffered data, the relative axes stay 0 and each button keeps its state,
                // so prev equals cur.
                return;
            }

            foreach (BufferedData bd in bdc)
            {
                switch ((MouseOffset)bd.Offset)
                {
                    case MouseOffset.X:
                        m.Axes[2] += bd.Data;
                        break;
                    case MouseOffset.Y:
                        m.Axes[3] += bd.Data;
                        break;
                    case MouseOffset.Z:
                        m.Axes[4] += bd.Data;
                        break;
                    case MouseOffset.Button0:
                    case MouseOffset.Button1:
                    case MouseOffset.Button2:
                    case MouseOffset.Button3:
                    case MouseOffset.Button4:
                    case MouseOffset.Button5:
                    case MouseOffset.Button6:
                    case MouseOffset.Button7:
                        // Button offsets are consecutive, so subtracting Button0 gives an index
                        // from 0 to 7; nonzero data means the button is pressed.
                        m.Buttons[bd.Offset - (int)MouseOffset.Button0].cur = bd.Data != 0;
                        break;
                }
            }
        }

        /// <summary>
        /// (これを派生クラスで上書きした場合、必ずbase.Releaseで呼び出してください。)
        /// </summary>
        protected override void Release()
        {
            // Setting the device to null makes a repeated Release do nothing.
            if (device != null)
            {
                device.Dispose();
                device = null;
            }
        }
    }
}
