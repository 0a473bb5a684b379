/*
 * Builds a row-vector 2D transform matrix for Direct3D: a point is scaled, then rotated, then
 * translated, and z and w pass through unchanged.
 */
using System;
using Microsoft.DirectX;

namespace Rentanix.GameSDK.Direct3D
{

    /// <summary>
    /// DirectXの3D変換で使う計算用関数を定義したライブラリ。
    /// </summary>
    public static class MathLib
    {
        /// <summary>
        /// 2次元変換行列を作ります。
        /// </summary>
        /// <param name="scaleX">横方向の拡大率</param>
        /// <param name="scaleY">縦方向の拡大率</param>
        /// <param name="angle">回転角度（整数部は1回転（360°）として扱います）</param>
        /// <param name="transX">横方向の平行移動量</param>
        /// <param name="transY">縦方向の平行移動量</param>
        /// <returns>作成された行列</returns>
        public static Matrix Transform2D(double scaleX, double scaleY, double angle, double transX, double transY)
        {
            Matrix result = new Matrix();

            // Only the fractional part of angle counts, measured in turns: 1.25 and 0.25 both give
            // π/2. The (int) cast truncates toward zero, so -0.25 stays -0.25 and gives -π/2.
            double a = (angle - (int)angle) * (2 * Math.PI);
            double sin = Math.Sin(a);
            double cos = Math.Cos(a);

            // With v·M, x' = x·cos·scaleX − y·sin·scaleY + transX and y' = x·sin·scaleX +
            // y·cos·scaleY + transY.
            result.M11 = (float)(cos * scaleX);
            result.M12 = (float)(sin * scaleX);
            result.M21 = (float)(-sin * scaleY);
            result.M22 = (float)(cos * scaleY);
            result.M33 = 1;
            result.M41 = (float)transX;
            result.M42 = (float)transY;
            result.M44 = 1;

            return result;
        }
    }
}
