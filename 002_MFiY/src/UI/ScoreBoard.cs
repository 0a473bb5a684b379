/*
 * A per-player score panel whose displayed number rolls toward GOPlayer.Score instead of jumping.
 * Each Draw call nudges shownScore, sets a viewport for the player's slot, and paints a framed box
 * in the player's colour with the player label. DrawScore then prints five digits with leading
 * zeros dimmed. The font is static and created by the first board constructed.
 */
using Sys = System;
using Col = System.Collections.Generic;
using Draw = System.Drawing;
using Io = System.IO;

using GSDK = Rentanix.GameSDK.GSystem.GSDK;

using Rentanix.GameSDK.Direct3D;

namespace MFiY.UI {
    class ScoreBoard
    {
        static D3DFont font = null;
        GObjects.GOPlayer player;
        int shownScore;

        public ScoreBoard(GObjects.GOPlayer player){
            this.player = player;
            if(font == null){
                font = GSDK.D3D.CreateFont("Broadway", 21, true);
            }
        }

        public void Draw(){
            // Steps cascade within one call, largest first: a gap of 180 shrinks by 100, 50, 13, 7
            // and 1 to 9, then the next call closes 9 by 7 and 1 to 1, and the call after that
            // finishes it. Falling scores mirror this with negative steps.
            if(shownScore != player.Score){
                if(player.Score - shownScore > 100)shownScore += 100;
                if(player.Score - shownScore > 50)shownScore += 50;
                if(player.Score - shownScore > 13)shownScore += 13;
                if(player.Score - shownScore > 7)shownScore += 7;
                if(player.Score - shownScore > 0)shownScore += 1;
                
                if(player.Score - shownScore < -100)shownScore += -100;
                if(player.Score - shownScore < -50)shownScore += -50;
                if(player.Score - shownScore < -13)shownScore += -13;
                if(player.Score - shownScore < -7)shownScore += -7;
                if(player.Score - shownScore < 0)shownScore += -1;
            }
            // PlayerID 0..3 gives x 8, 168, 472 and 632, leaving a 144-pixel gap between the
            // second and third boards.
            GSDK.D3D.Viewport = new Draw.Rectangle(8 + player.PlayerID * 160 + (player.PlayerID > 1 ? 144 : 0), 8, 160, 120);
            // Drawn as a shadow, then a border in the full player colour, then a lighter fill
            // inset by 3 pixels.
            GSDK.D3D.DrawFilledRectangle(new Draw.Rectangle(5, 5, 150, 110), (int)(player.PlayerColor * Argb.Gray));
            GSDK.D3D.DrawFilledRectangle(new Draw.Rectangle(0, 0, 150, 110), (int)player.PlayerColor);

            GSDK.D3D.DrawFilledRectangle(new Draw.Rectangle(3, 3, 146, 106), (int)(player.PlayerColor * Argb.LightGray));

            var text = "Player " + (player.PlayerID + 1);
            font.DrawText(new Draw.Point(12, 12), text, (int)Argb.DarkGray);
            font.DrawText(new Draw.Point(10, 10), text, (int)Argb.White);

            this.DrawScore();
        }

        private void DrawScore() {
            // Each place is drawn full white only once shownScore reaches it; for example, 345
            // prints 00345 with the first two zeros grey at alpha 160. Every digit is drawn twice,
            // 2 pixels apart, to give a shadow.
            if(shownScore / 10000 > 0) {
                font.DrawText(new Draw.Point(32, 42), (shownScore / 10000 % 10).ToString(), (int)Argb.DarkGray);
                font.DrawText(new Draw.Point(30, 40), (shownScore / 10000 % 10).ToString(), (int)Argb.White);
            }
            else {
                font.DrawText(new Draw.Point(32, 42), (shownScore / 10000 % 10).ToString(), (int)Argb.DarkGray.SetAlpha(160));
                font.DrawText(new Draw.Point(30, 40), (shownScore / 10000 % 10).ToString(), (int)Argb.Gray.SetAlpha(160));
            }
            if(shownScore / 1000 > 0) {
                font.DrawText(new Draw.Point(52, 42), (shownScore / 1000 % 10).ToString(), (int)Argb.DarkGray);
                font.DrawText(new Draw.Point(50, 40), (shownScore / 1000 % 10).ToString(), (int)Argb.White);
            }
            else {
                font.DrawText(new Draw.Point(52, 42), (shownScore / 1000 % 10).ToString(), (int)Argb.DarkGray.SetAlpha(160));
                font.DrawText(new Draw.Point(50, 40), (shownScore / 1000 % 10).ToString(), (int)Argb.Gray.SetAlpha(160));
            }
            if(shownScore / 100 > 0) {
                font.DrawText(new Draw.Point(72, 42), (shownScore / 100 % 10).ToString(), (int)Argb.DarkGray);
                font.DrawText(new Draw.Point(70, 40), (shownScore / 100 % 10).ToString(), (int)Argb.White);
            }
            else {
                font.DrawText(new Draw.Point(72, 42), (shownScore / 100 % 10).ToString(), (int)Argb.DarkGray.SetAlpha(160));
                font.DrawText(new Draw.Point(70, 40), (shownScore / 100 % 10).ToString(), (int)Argb.Gray.SetAlpha(160));
            }
            if(shownScore / 10 > 0) {
                font.DrawText(new Draw.Point(92, 42), (shownScore / 10 % 10).ToString(), (int)Argb.DarkGray);
                font.DrawText(new Draw.Point(90, 40), (shownScore / 10 % 10).ToString(), (int)Argb.White);
            }
            else {
                font.DrawText(new Draw.Point(92, 42), (shownScore / 10 % 10).ToString(), (int)Argb.DarkGray.SetAlpha(160));
                font.DrawText(new Draw.Point(90, 40), (shownScore / 10 % 10).ToString(), (int)Argb.Gray.SetAlpha(160));
            }
            // The ones digit is always drawn at full strength, so a score of 0 shows a bright 0
            // after four dim zeros.
            font.DrawText(new Draw.Point(112, 42), (shownScore / 1 % 10).ToString(), (int)Argb.DarkGray);
            font.DrawText(new Draw.Point(110, 40), (shownScore / 1 % 10).ToString(), (int)Argb.White);
        }
    }
}
