/*
 * An enum of four message kinds: Spel, Clear, Lock and Unlock.
 */
using Rentanix.GameSDK.Base;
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
}
