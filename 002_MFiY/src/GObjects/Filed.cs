using Rentanix.GameSDK.Base;
using Rentanix.GameSDK.Resources;
using Rentanix.GameSDK.DirectX;
using Microsoft.DirectX.Direct3D;

using MFiY.Resources;

namespace MFiY.GObjects
{
    enum Message
    {
        Spel,
        Clear,
        Lock,
        Unlock
    }

    enum CellState
    {
        None,
        MakingCircle,
        CompleteCircle,
        LockedCircle,
        Invalid
    }
}
