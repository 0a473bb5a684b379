/*
 * Draws the remaining match time into a 160-pixel square viewport at (320, 0): GameTimer / 60
 * padded to four characters, drawn first in gray two pixels offset and then in white on top. From
 * 600 down it also shows GameTimer % 60 as a smaller two-digit part.
 */
using Rentanix.GameSDK.Direct3D;
using Rentanix.GameSDK.GSystem;

namespace MFiY.UI
{
    class Timer
    {
        Map map;
        /// <summary>
        /// Static, so the font is created by the first Timer and shared by every later one.
        /// </summary>
        static D3DFont font;
        public Timer(Map map)
        {
            this.map = map;
            if (font == null)
            {
                font = GSDK.D3D.CreateFont("Broadway", 48, true);
            }
        }
        public void Draw()
        {

            GSDK.D3D.Viewport = new System.Drawing.Rectangle(320, 0, 160, 160);
            if (map.GameTimer > 600)
            {
                font.DrawText(new System.Drawing.Point(2, 2), (map.GameTimer/60).ToString().PadLeft(4), (int)Argb.Gray);
                font.DrawText(new System.Drawing.Point(0, 0), (map.GameTimer/60).ToString().PadLeft(4), (int)Argb.White);

            }
            else
            {
                font.DrawText(new System.Drawing.Point(2, 2), (map.GameTimer/60).ToString().PadLeft(4), (int)Argb.Gray);
                font.DrawText(new System.Drawing.Point(0, 0), (map.GameTimer/60).ToString().PadLeft(4), (int)Argb.White);
                // Example: GameTimer 545 shows "   9" and, at 0.6 scale, ".05".
                font.DrawText(new System.Drawing.Point(72, 32), (map.GameTimer%60).ToString("00").PadLeft(3, '.'),
                    0.6, 0.6, 0, (int)Argb.Gray);
                font.DrawText(new System.Drawing.Point(70, 30), (map.GameTimer % 60).ToString("00").PadLeft(3, '.'), 
                    0.6, 0.6, 0, (int)Argb.White);
            }

        }

    }
}
