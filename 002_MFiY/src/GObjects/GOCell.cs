/*
 * A 32×32 map cell that players claim by repeated spell messages. Its Gauge, clamped to
 * 0..GaugeMax, fills toward a complete circle for the owner and is drained by rivals. PostMessage
 * is the entry point: it routes Spel and Clear to handlers that play sounds, change Owner and
 * State, and award or take 10 points, while Lock and Unlock switch a locked state that rivals
 * can't drain. Update decays an unfinished circle every frame, and Draw shows the panel plus the
 * owner's circle animation and gauge bar. GOInvalidCell differs only by starting in the Invalid
 * state.
 */
using System;
using System.Linq;
using Sys = System;
using Col = System.Collections.Generic;
using Draw = System.Drawing;

using GSDK = Rentanix.GameSDK.GSystem.GSDK;
using Rentanix.GameSDK.Direct3D;

namespace MFiY.GObjects {
    enum CellState {
        /// <summary>
        /// Invalid is -1, so None through LockedCircle take 0..3, matching the int stored in
        /// GObject.State.
        /// </summary>
        Invalid = -1, None, MakingCircle, CompleteCircle, LockedCircle,
    }
    class GOCell : GObject {
        /// <summary>
        /// Hides GObject.State with a typed view over the same int, so StateFrames still resets
        /// when the cell state changes.
        /// </summary>
        public new CellState State {
            get { return (CellState)base.State; }
            set { base.State = (int)value; }
        }
        public int GaugeMax = 1000;

        public GOPlayer Owner;
        public int Gauge;

        public int MapX, MapY;
        D3DAnime panel;

        public GOCell(int x, int y) {
            this.HitRect = new Draw.Rectangle(-16, -16, 32, 32);
            // Grid coordinates become pixel centres 32 apart, matching the HitRect centred on X,
            // Y; for example, cell (2, 3) sits at (64, 96).
            this.X = x * 32; this.Y = y * 32;
            this.MapX = x; this.MapY = y;
            this.State = CellState.None;
            this.panel = Resources.Textures.LoadPanel(GSDK.D3D);
        }

        public sealed override void Update() {
            if(this.State == CellState.MakingCircle) {
                // An unfinished circle loses 3 per frame; from 400 it empties after about 134
                // frames, and the cell returns to None with no owner.
                this.GainGauge(-3);
                if(Gauge == 0) {
                    this.State = CellState.None;
                    Owner = null;
                }
            }
        }

        public sealed override void Draw() {
            panel[0].Draw(new Draw.Point(X, Y), (int)Argb.White.SetAlpha(128));

            if(Owner == null) {
                return;
            }
            // Pulsing alphas: as StateFrames advances, makingAlpha swings between about 109 and
            // 171, and circleAlpha between about 193 and 255.
            int makingAlpha = 140 + (int)(Sys::Math.Sin(this.StateFrames / 10.0) * 31);
            int circleAlpha = 224 + (int)(Sys::Math.Sin(this.StateFrames / 8.0) * 31);

            var color = Owner.PlayerColor;
            var anime = Owner.CircleAnime;
            switch(this.State) {
            case CellState.MakingCircle:
                // Halved and raised by 64, the making circle stays between about 118 and 149
                // alpha.
                anime[0][this.StateFrames].Draw(new Draw.Point(this.X, this.Y), (int)Argb.White.SetAlpha(makingAlpha / 2 + 64));
                GSDK.D3D.DrawFilledRectangle(new Draw.Rectangle(X + 1-16, Y + 12, 30, 4), (int)Argb.Black.SetAlpha(255));
                // Bar width scales the gauge to 30 pixels; for example, Gauge 400 of 1000 gives
                // 12.
                GSDK.D3D.DrawFilledRectangle(new Draw.Rectangle(X + 2-16, Y + 13, Gauge * 30 / GaugeMax, 2), (int)color);
                break;
            case CellState.CompleteCircle:
                anime[0][this.StateFrames].Draw(new Draw.Point(this.X, this.Y), (int)Argb.White.SetAlpha(circleAlpha));
                bool playerOnCell = false;
                // A finished circle shows its gauge bar only while some player overlaps the cell.
                foreach(GObjects.GOPlayer p in this.Map.Players) {
                    if(p != null) {
                        playerOnCell |= p.IntersectsWith(this);
                    }
                }
                if(playerOnCell) {
                    GSDK.D3D.DrawFilledRectangle(new Draw.Rectangle(X + 1 - 16, Y + 12, 30, 4), (int)Argb.Black.SetAlpha(255));
                    GSDK.D3D.DrawFilledRectangle(new Draw.Rectangle(X + 2 - 16, Y + 13, Gauge * 30 / GaugeMax, 2), (int)color);
                }
                break;
            case CellState.LockedCircle:
                anime[0][this.StateFrames].Draw(new Draw.Point(this.X, this.Y), (int)Argb.White.SetAlpha(circleAlpha));

                // The two overlay layers use additive blending, and the mode is set back to
                // AlphaBlend for the draws that follow.
                GSDK.D3D.BlendMode = D3DBlendMode.AlphaAddBlend;
                anime[1][this.StateFrames].Draw(new Draw.Point(this.X, this.Y), (int)Argb.White.SetAlpha(224));
                anime[2][this.StateFrames].Draw(new Draw.Point(this.X, this.Y), (int)Argb.White.SetAlpha(224));
                GSDK.D3D.BlendMode = D3DBlendMode.AlphaBlend;
                break;
            case CellState.None:
                break;
            }
        }

        /// <summary>
        /// from is the sender's index into Map.Players and is resolved here before the handlers
        /// run.
        /// </summary>
        public void PostMessage(Message mes, int from, int param = 0) {
            switch(mes) {
            case Message.Spel:
                this.OnMessageSpel(Map.Players[from]);
                break;
            case Message.Clear:
                this.OnMessageClear(Map.Players[from]);
                break;
            case Message.Lock:
                this.State = CellState.LockedCircle;
                break;
            case Message.Unlock:
                // Unlock restores a finished circle, or sets None when the cell has no owner.
                this.State = CellState.CompleteCircle;
                if(Owner == null) {
                    this.State = CellState.None;
                }
                break;
            }
        }
        void GainGauge(int delta) {
            // Clamps to 0..GaugeMax; for example, 800 + 400 becomes 1000, and 100 - 150 becomes 0.
            this.Gauge = Sys::Math.Min( Sys::Math.Max(this.Gauge + delta, 0), this.GaugeMax );
        }

        void OnMessageClear(GOPlayer player) {
            // Only the owner can clear; anyone else gets no effect and no sound.
            if(this.Owner != player) {
                return;
            }
            switch(this.State) {
            case CellState.MakingCircle:
                Resources.Sounds.Circle.Play();
                this.State = CellState.None;
                Owner = null;
                this.Gauge = 0;
                break;
            case CellState.CompleteCircle:
            case CellState.LockedCircle:
                Resources.Sounds.Circle.Play();
                // Clearing a finished or locked circle takes back the 10 points it earned;
                // clearing an unfinished one costs nothing.
                Owner.GetScore(-10, this.X, this.Y);
                this.State = CellState.None;
                Owner = null;
                this.Gauge = 0;
                break;
            default:
                Resources.Sounds.NG.Play();
                break;
            }

        }
        void OnMessageSpel(GOPlayer player) {
            switch(this.State) {
            case CellState.None:
                Resources.Sounds.Circle.Play();
                Owner = player;
                this.State = CellState.MakingCircle;
                Gauge = 0;
                // A fresh claim starts at 400, so with little decay between casts the owner
                // completes it on the third cast: 400, 800, then 1000 after clamping.
                this.GainGauge(400);
                break;
            case CellState.MakingCircle:
                if(Owner == player) {
                    this.GainGauge(400);
                    if(Gauge == this.GaugeMax) {
                        Resources.Sounds.CircleComplete.Play();
                        this.State = CellState.CompleteCircle;
                        player.GetScore(10, this.X, this.Y);
                    }
                    else {
                        Resources.Sounds.Circle.Play();
                    }
                }
                else {
                    // A rival drains 400 per cast, and reaching 0 frees the cell.
                    this.GainGauge(-400);
                    if(Gauge == 0) {
                        Resources.Sounds.Circle.Play();
                        this.State = CellState.None;
                        Owner = null;
                    }
                    else {
                        Resources.Sounds.CircleComplete.Play();
                    }
                }
                break;
            case CellState.CompleteCircle:
                if(Owner == player) {
                    Resources.Sounds.Circle.Play();
                    this.GainGauge(90);
                }
                else {
                    // A circle held at 1000 survives six rival casts, down to 100, and falls on
                    // the seventh, which also costs the owner 10 points.
                    this.GainGauge(-150);
                    if(Gauge == 0) {
                        Owner.GetScore(-10, this.X, this.Y);
                        this.State = CellState.None;
                        Owner = null;
                        Resources.Sounds.CircleComplete.Play();
                    }
                    else {
                        Resources.Sounds.Circle.Play();
                    }
                }
                break;
            case CellState.LockedCircle:
                if(Owner == player) {
                    Resources.Sounds.Circle.Play();
                    this.GainGauge(90);
                }
                else {
                    // A locked circle ignores rivals apart from playing the NG sound.
                    Resources.Sounds.NG.Play();
                }
                break;
            }

        }
    }

    class GOInvalidCell : GOCell{
        public GOInvalidCell(int x, int y) : base(x, y) {
            this.State = CellState.Invalid;
        }
    }
}
