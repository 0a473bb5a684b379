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
        int p1;

        public ScoreBoard(GObjects.GOPlayer player){
            this.player = player;
            if(font == null){
                font = GSDK.D3D.CreateFont("Broadway", 21, true);
            }
        }

        public void Draw(){
            if(p1 != player.Score){
                if(player.Score - p1 > 100)p1 += 100;
                if(player.Score - p1 > 50)p1 += 50;
                if(player.Score - p1 > 13)p1 += 13;
                if(player.Score - p1 > 7)p1 += 7;
                if(player.Score - p1 > 0)p1 += 1;
                
                if(player.Score - p1 < -100)p1 += -100;
                if(player.Score - p1 < -50)p1 += -50;
                if(player.Score - p1 < -13)p1 += -13;
                if(player.Score - p1 < -7)p1 += -7;
                if(player.Score - p1 < 0)p1 += -1;
            }
            GSDK.D3D.Viewport = new Draw.Rectangle(8 + player.PlayerID * 160 + (player.PlayerID > 1 ? 144 : 0), 8, 160, 120);
            GSDK.D3D.DrawFilledRectangle(new Draw.Rectangle(5, 5, 150, 110), (int)(player.PlayerColor * Argb.Gray));
            GSDK.D3D.DrawFilledRectangle(new Draw.Rectangle(0, 0, 150, 110), (int)player.PlayerColor);

            GSDK.D3D.DrawFilledRectangle(new Draw.Rectangle(3, 3, 146, 106), (int)(player.PlayerColor * Argb.LightGray));

            var text = "Player " + (player.PlayerID + 1);
            font.DrawText(new Draw.Point(12, 12), text, (int)Argb.DarkGray);
            font.DrawText(new Draw.Point(10, 10), text, (int)Argb.White);

            this.Draw2();
        }

        private void Draw2() {
            if(p1 / 10000 > 0) {
                font.DrawText(new Draw.Point(32, 42), (p1 / 10000 % 10).ToString(), (int)Argb.DarkGray);
                font.DrawText(new Draw.Point(30, 40), (p1 / 10000 % 10).ToString(), (int)Argb.White);
            }
            else {
                font.DrawText(new Draw.Point(32, 42), (p1 / 10000 % 10).ToString(), (int)Argb.DarkGray.SetAlpha(160));
                font.DrawText(new Draw.Point(30, 40), (p1 / 10000 % 10).ToString(), (int)Argb.Gray.SetAlpha(160));
            }
            if(p1 / 1000 > 0) {
                font.DrawText(new Draw.Point(52, 42), (p1 / 1000 % 10).ToString(), (int)Argb.DarkGray);
                font.DrawText(new Draw.Point(50, 40), (p1 / 1000 % 10).ToString(), (int)Argb.White);
            }
            else {
                font.DrawText(new Draw.Point(52, 42), (p1 / 1000 % 10).ToString(), (int)Argb.DarkGray.SetAlpha(160));
                font.DrawText(new Draw.Point(50, 40), (p1 / 1000 % 10).ToString(), (int)Argb.Gray.SetAlpha(160));
            }
            if(p1 / 100 > 0) {
                font.DrawText(new Draw.Point(72, 42), (p1 / 100 % 10).ToString(), (int)Argb.DarkGray);
                font.DrawText(new Draw.Point(70, 40), (p1 / 100 % 10).ToString(), (int)Argb.White);
            }
            else {
                font.DrawText(new Draw.Point(72, 42), (p1 / 100 % 10).ToString(), (int)Argb.DarkGray.SetAlpha(160));
                font.DrawText(new Draw.Point(70, 40), (p1 / 100 % 10).ToString(), (int)Argb.Gray.SetAlpha(160));
            }
            if(p1 / 10 > 0) {
                font.DrawText(new Draw.Point(92, 42), (p1 / 10 % 10).ToString(), (int)Argb.DarkGray);
                font.DrawText(new Draw.Point(90, 40), (p1 / 10 % 10).ToString(), (int)Argb.White);
            }
            else {
                font.DrawText(new Draw.Point(92, 42), (p1 / 10 % 10).ToString(), (int)Argb.DarkGray.SetAlpha(160));
                font.DrawText(new Draw.Point(90, 40), (p1 / 10 % 10).ToString(), (int)Argb.Gray.SetAlpha(160));
            }
            font.DrawText(new Draw.Point(112, 42), (p1 / 1 % 10).ToString(), (int)Argb.DarkGray);
            font.DrawText(new Draw.Point(110, 40), (p1 / 1 % 10).ToString(), (int)Argb.White);
        }
    }
}
