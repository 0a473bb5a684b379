/*
 * Applies a decibel gain in place to 16-bit samples, clamping them, and returns the resulting peak
 * level in tenths of a decibel.
 */
using System;

namespace Rentanix.WinMM.WaveIO
{
    public static unsafe class WaveDSP
    {
        public static double Volume(byte[] wave, double gain)
        {
            short peak = 1;
            int waveLength = (wave.Length) / 2;
            // 10^(gain/20): gain 6 gives about 2.0, gain -6 about 0.5; a trailing odd byte is not
            // processed.
            double gainConv = Math.Pow(10, gain / 20);
            fixed (byte* pWave = wave)
            {
                short* pWaveShort = (short*)pWave;
                for (int i = 0; i < waveLength; i++)
                {
                    double waveD = pWaveShort[i] * gainConv;
                    if (waveD > 32766)
                        pWaveShort[i] = 32767;
                    else if (waveD < -32766)
                        pWaveShort[i] = -32767;
                    else
                        pWaveShort[i] = (short)(waveD);
                    if (pWaveShort[i] < 0 && -pWaveShort[i] > peak)
                        peak = (short)(-pWaveShort[i]);
                    else if (pWaveShort[i] > 0 && pWaveShort[i] > peak)
                        peak = (pWaveShort[i]);
                }
            }
            // Peak starts at 1 so the log never sees zero; peak 16384 gives 200·log10(0.5) ≈ -60,
            // that is -6.0 dB.
            return Math.Log10(peak / 32768.0) * 20 * 10;
        }
    }
}
