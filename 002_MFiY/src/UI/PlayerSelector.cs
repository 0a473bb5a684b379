/*
 * One player's panel on the character select screen, reading that player's block of controller
 * buttons. Each Update walks three stages: inactive until confirm sets Active, then two buttons
 * cycle Selected over a fixed character list, confirm sets Decided, and cancel steps back one
 * stage. A confirm while Decided calls host.GoNext. Draw paints the panel into the player's
 * quadrant viewport, with blinking prompt or Ready text and the chosen character's walk animation.
 */
using System.Collections.Generic;
using Sys = System;
using Col = System.Collections.Generic;
using Draw = System.Drawing;
using Io = System.IO;

using GSDK = Rentanix.GameSDK.GSystem.GSDK;

using Rentanix.GameSDK.Direct3D;

using Input = Rentanix.GameSDK.DirectInput.DIInput;

namespace MFiY.UI {
    class PlayerSelector {
        /// <summary>
        /// Shared by all selectors and loaded by the first one constructed.
        /// </summary>
        static Col::Dictionary<Resources.PlayerChara, D3DAnime> walkAnimes;
        Scenes.CharaSele host;
        public Resources.PlayerChara Result;

        int offset;
        public int Selected;
        public bool Active;
        public bool Decided;
        int framecounter;

        public PlayerSelector(Scenes.CharaSele host, int player) {
            this.host = host;
            // Each player owns eight consecutive button slots; player 2 uses ButtonsState[16..23],
            // where +2 and +3 change the choice, +4 confirms and +5 cancels.
            this.offset = player * 8;

            if(walkAnimes == null) {
                walkAnimes = Resources.Textures.LoadWalkAnimes(GSDK.D3D);
            }
        }

        public void Draw() {
            Argb[] Colors = { Argb.Red, Argb.Blue, Argb.Yellow, Argb.LightGreen };
            Draw.Rectangle[] Rects = new Draw.Rectangle[]{
                new Draw.Rectangle( 10, 210, 385, 185), new Draw.Rectangle(410, 210, 385, 185),
                new Draw.Rectangle( 10, 405, 385, 185), new Draw.Rectangle(410, 405, 385, 185)
            };
            // offset / 8 recovers the player number, which picks one of four quadrants and
            // colours.
            GSDK.D3D.Viewport = Rects[offset / 8];

            // Drawn first, 3 pixels offset and darker, this rectangle acts as a drop shadow.
            GSDK.D3D.DrawFilledRectangle(new Draw.Rectangle(3, 3, 380, 180), (int)(Colors[offset / 8]*Argb.DarkGray));
            GSDK.D3D.DrawFilledRectangle(new Draw.Rectangle(0, 0, 380, 180), (int)(Colors[offset / 8]*Argb.LightGray));

            if(!this.Active) {
                // The prompt blinks, hidden for the first 30 of every 90 frames.
                if(this.framecounter / 30 % 3 != 0) {
                    Fonts.Meiryo28.DrawText(new Draw.Point(22, 22), "□ボタンで\nエントリー", (int)Argb.Gray);
                    Fonts.Meiryo28.DrawText(new Draw.Point(20, 20), "□ボタンで\nエントリー", (int)Argb.White);
                }
            }
            else {
                Fonts.Meiryo28.DrawText(new Draw.Point(82, 22), "Player " + (offset / 8 + 1) + "\n " + Result.ToString(), (int)Argb.Gray);
                Fonts.Meiryo28.DrawText(new Draw.Point(80, 20), "Player " + (offset / 8 + 1) + "\n " + Result.ToString(), (int)Argb.White);
            
                walkAnimes[Result][framecounter].Draw(new Draw.Point(50, 100));

                // Ready shows for 40 of every 50 frames.
                if(this.Decided && this.framecounter / 10 % 5 != 0) {
                    Fonts.Meiryo28.DrawText(new Draw.Point(202, 122), "Ready", (int)Argb.Gray);
                    Fonts.Meiryo28.DrawText(new Draw.Point(200, 120), "Ready", (int)Argb.White);
                }
            }
        }

        public void Update() {
            framecounter++;

            if(Decided) {
                // The two checks are independent, so confirm and cancel pushed on the same frame
                // both act.
                if(GSDK.DInput.ButtonsState[offset + 4].Pushed) {
                    host.GoNext();
                }
                if(GSDK.DInput.ButtonsState[offset + 5].Pushed) {
                    Resources.Sounds.Cancel.Play();
                    Decided = false;
                }
            }
            else if(Active) {
                if(GSDK.DInput.ButtonsState[offset + 2].Pushed) {
                    Resources.Sounds.Cursor.Play();
                    Selected--;
                }
                if(GSDK.DInput.ButtonsState[offset + 3].Pushed) {
                    Resources.Sounds.Cursor.Play();
                    Selected++;
                }
                if(GSDK.DInput.ButtonsState[offset + 4].Pushed) {
                    Resources.Sounds.Decide.Play();
                    Decided = true;
                }
                if(GSDK.DInput.ButtonsState[offset + 5].Pushed) {
                    Resources.Sounds.Cancel.Play();
                    Active = false;
                }
            }
            else {
                if(GSDK.DInput.ButtonsState[offset + 4].Pushed) {
                    Resources.Sounds.Decide.Play();
                    Active = true;
                }
            }
            Resources.PlayerChara[] charas = new Resources.PlayerChara[]{
                Resources.PlayerChara.Maya, Resources.PlayerChara.Nelly, Resources.PlayerChara.Litte, default(Resources.PlayerChara),
                Resources .PlayerChara.Oryza, Resources.PlayerChara.Kaya, Resources.PlayerChara.Juno
            };
            while(Selected < 0) Selected += charas.Length;
            Selected %= charas.Length;
            Result = charas[Selected];
        }
    }
}
