/*
 * Provides a millisecond clock counted from the moment the class is first used, read through
 * winmm's timeGetTime.
 */
using System;
using System.Runtime.InteropServices;

namespace Rentanix.GameSDK.Base
{
    /// <summary>
    /// システム内のPCでのみ利用できるタイマー用クラス
    /// </summary>
    public class PCTimer
    {
        [DllImport("kernel32.dll")]
        private static extern short QueryPerformanceCounter(out long x);

        [DllImport("kernel32.dll")]
        private static extern short QueryPerformanceFrequency(out long x);

        [DllImport("winmm.dll")]
        private static extern int timeBeginPeriod(UInt32 period);

        [DllImport("winmm.dll")]
        private static extern int timeGetTime();

        private static long start = 0, freq;
        private static int startI = 0;

        static PCTimer()
        {
            // Requests 1 ms timer resolution so timeGetTime advances in single milliseconds; this
            // runs once, in the static constructor, before any GetTime call.
            timeBeginPeriod(1);
            QueryPerformanceFrequency(out freq);
            QueryPerformanceCounter(out start);
            startI = timeGetTime();
        }

        /// <summary>
        /// 時刻を取得します。
        /// </summary>
        public static int GetTime()
        {
            // Milliseconds elapsed since static initialization.
            return timeGetTime() - startI;
        }
        /// <summary>
        /// 時刻を取得します。
        /// </summary>
        public static double GetTimeDouble()
        {
            // Returns the same whole-millisecond value as GetTime, converted to double, so it has
            // no fractional part.
            return timeGetTime() - startI;
        }
    }
}
